using System;
using System.Threading;
using Telranor.eNet.eBridge;
using VocalSdk.Library;
using Xunit;

namespace Telranor.SipClient.Tests
{
    /// <summary>
    /// VocalVoipSdk as the program builds it, on the engine stand-in, with a second adapter at
    /// 127.0.0.2 as the paired device "bob".
    /// </summary>
    public class VocalVoipSdkTests : IDisposable
    {
        /// <summary>
        /// The form the wrapper uses for bob in its controller events and call info.
        /// </summary>
        private const string BOB = "sip:bob@127.0.0.2";

        private readonly RecordingSdkController _controller = new RecordingSdkController();
        private readonly VocalVoipSdk _voipSdk;
        private readonly Adapter _device = new Adapter(null, null, null);
        private readonly PairedDevice _bob = new PairedDevice { Username = "bob", DisplayName = "Bob", IpAddress = "127.0.0.2" };

        public VocalVoipSdkTests()
        {
            var settings = new Settings();
            settings.Network.LocalIpProbeAddress = "127.0.0.1";
            settings.SipAccount.Username = "carepoint";
            settings.SipAccount.DisplayName = "Carepoint";

            _voipSdk = new VocalVoipSdk(settings, _controller);
            _voipSdk.BeginInitializing();

            // The device's local port is the wrapper's remote port and the other way round, so
            // each end sends to the port the other uses locally.
            _device.Initialize(new InitInfo
            {
                LocalIp = "127.0.0.2",
                LocalSipPort = settings.SipClient.RemoteSipPort,
                RemoteSipPort = settings.SipClient.LocalSipPort,
                SipServerInfo = new SipServerInfo { Username = "bob", DisplayName = "Bob" }
            });
        }

        public void Dispose()
        {
            _voipSdk.Uninitialize();
            _device.Uninitialize();
        }

        [Fact]
        public void DialledDeviceThatAnswersIsConnected()
        {
            // The device answers every incoming call at once.
            _device.OnIncomingCall += callInfo => _device.Answer();

            Assert.Equal(DialResult.Success, _voipSdk.Dial(_bob));

            Assert.True(_controller.WaitFor("OutgoingCallAnswered " + BOB));
            Assert.Equal("Dialing " + BOB, _controller.Events[0]);
            Assert.Equal(CallState.Connected, _voipSdk.GetCallInfo().CallState);
        }

        [Fact]
        public void DialRulesWhileACallIsInPlace()
        {
            // Differs from bob's username only in case, yet the results below treat it as the same
            // username.
            var bobElsewhere = new PairedDevice { Username = "BOB", IpAddress = "127.0.0.3" };
            var amy = new PairedDevice { Username = "amy", IpAddress = "127.0.0.4" };

            // A device with no IP address cannot be dialled.
            Assert.Equal(DialResult.ErrorDialing, _voipSdk.Dial(new PairedDevice { Username = "amy" }));

            Assert.Equal(DialResult.Success, _voipSdk.Dial(_bob));
            // While ringing out, a redial is judged by username and IP: the same pair, the same
            // username at another IP, or another device altogether.
            Assert.Equal(DialResult.AlreadyDialingSpecifiedDestination, _voipSdk.Dial(_bob));
            Assert.Equal(DialResult.DialingTheSameUsernameButDifferentIp, _voipSdk.Dial(bobElsewhere));
            Assert.Equal(DialResult.AnotherCallInProgress, _voipSdk.Dial(amy));

            Assert.True(_device.Answer());
            Assert.True(_controller.WaitFor("OutgoingCallAnswered " + BOB));
            // Once the call is connected, the same checks give the on-call results instead.
            Assert.Equal(DialResult.AlreadyOnCallWithSpecifiedDestination, _voipSdk.Dial(_bob));
            Assert.Equal(DialResult.OnCallWithTheSameUsernameButDifferentIp, _voipSdk.Dial(bobElsewhere));
        }

        [Fact]
        public void HangUpWhileDialingEndsTheCallAtBothEnds()
        {
            bool? deviceDisconnectedRemotely = null;
            _device.OnCallDisconnected += remotely => deviceDisconnectedRemotely = remotely;
            _voipSdk.Dial(_bob);

            _voipSdk.HangUp();

            Assert.Contains("HungUp " + BOB, _controller.Events);
            Assert.Equal(CallState.Idle, _voipSdk.GetCallInfo().CallState);
            // The device sees the end of the call as a remote disconnect.
            Assert.True(SpinWait.SpinUntil(() => deviceDisconnectedRemotely == true, 5000));
            // Hanging up frees the wrapper, so a new dial succeeds.
            Assert.Equal(DialResult.Success, _voipSdk.Dial(_bob));
        }

        [Fact]
        public void IncomingCallIsRecordedInP2pForm()
        {
            _device.Dial("carepoint@127.0.0.1");

            // The incoming call is reported with the caller's display name and a sip:user@ip
            // address built from the device's username and IP.
            Assert.True(_controller.WaitFor("IncomingCall Bob " + BOB));
            Assert.Equal(CallState.RingingIn, _voipSdk.GetCallInfo().CallState);
            Assert.Equal(BOB, _voipSdk.GetCallInfo().RemoteSipAddress);
        }

        [Fact]
        public void MessagesGoOutOfSessionBothWays()
        {
            MessageInfo received = null;
            _device.OnReceivedMessage += messageInfo => received = messageInfo;

            _voipSdk.SendOutOfSessionMessage("MSG_ID=0", BOB);
            _device.SendOutOfDialogMessage("MSG_ID=9", "sip:carepoint@127.0.0.1");

            Assert.True(SpinWait.SpinUntil(() => received != null, 5000));
            // The device sees the sender's username, address and body; the wrapper reports the
            // message coming back with bob's address.
            Assert.Equal("carepoint 127.0.0.1 MSG_ID=0", received.Username + " " + received.RemoteAddress + " " + received.Body);
            Assert.True(_controller.WaitFor("Received MSG_ID=9 from " + BOB));
        }

        [Fact]
        public void RejectedAndUnansweredDialsFail()
        {
            // The device hangs up on the incoming call, so the dial fails as rejected.
            _device.OnIncomingCall += callInfo => _device.HangUp();
            _voipSdk.Dial(_bob);
            Assert.True(_controller.WaitFor("OutgoingCallFailed CallRejected"));

            _voipSdk.Dial(new PairedDevice { Username = "amy", IpAddress = "127.0.0.9" });
            Assert.True(_controller.WaitFor("OutgoingCallFailed CallTimedOut"));
        }
    }
}
