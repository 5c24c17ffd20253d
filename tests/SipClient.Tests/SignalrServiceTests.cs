/*
 * Drives the shared SignalR service through a hub client that plays the device, recording each
 * service event as a string so tests can compare their order. The constructor hooks every event,
 * starts the server on a fresh port and waits until it reports started. Dispose stops the server
 * and unhooks the handlers, because the same Instance carries over from test to test.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Microsoft.AspNet.SignalR;
using Telranor.SipClient.SignalR;
using Xunit;

namespace Telranor.SipClient.Tests
{
    /// <summary>
    /// SignalrService.Instance as Controller uses it, with the stand-in's client as the device.
    /// </summary>
    public class SignalrServiceTests : IDisposable
    {
        /// <summary>
        /// Shared by all instances; Interlocked.Increment hands each test its own port, the first
        /// being 5073, so a stopped server's port is not reused.
        /// </summary>
        private static int _nextPort = 5072;

        private readonly SignalrService _service = SignalrService.Instance;
        private readonly int _port = Interlocked.Increment(ref _nextPort);
        private readonly List<string> _events = new List<string>();

        public SignalrServiceTests()
        {
            _service.StartingSignalrServer += OnStarting;
            _service.StartedSignalrServer += OnStarted;
            _service.DeviceConnected += OnConnected;
            _service.DeviceDisconnected += OnDisconnected;
            _service.ReceivedMessage += OnReceived;
            _service.ErrorSendingMessage += OnError;

            _service.Start(_port);
            // Polls up to five seconds for the started event before any test body runs; if it
            // never arrives, the test fails here.
            Assert.True(SpinWait.SpinUntil(() => Events.Contains("started"), 5000));
        }

        public void Dispose()
        {
            _service.Stop();

            _service.StartingSignalrServer -= OnStarting;
            _service.StartedSignalrServer -= OnStarted;
            _service.DeviceConnected -= OnConnected;
            _service.DeviceDisconnected -= OnDisconnected;
            _service.ReceivedMessage -= OnReceived;
            _service.ErrorSendingMessage -= OnError;
        }

        private List<string> Events
        {
            // Handlers may run while a test reads, so reads take a copy under the same lock Record
            // uses.
            get { lock (_events) return new List<string>(_events); }
        }

        private void Record(string recordedEvent) { lock (_events) _events.Add(recordedEvent); }
        private void OnStarting(string serverUri) { Record("starting " + serverUri); }
        private void OnStarted() { Record("started"); }
        private void OnConnected(string sipUsername, string connectionId) { Record("connected " + sipUsername + " " + connectionId); }
        private void OnDisconnected(string sipUsername, string connectionId) { Record("disconnected " + sipUsername + " " + connectionId); }
        private void OnReceived(string fromSipAddress, string message) { Record("received " + message + " from " + fromSipAddress); }
        private void OnError(string error) { Record("error"); }

        private HubClient ConnectDevice(string sipUsername)
        {
            // The device names itself by the sipUsername query value, which the service repeats in
            // its connected event.
            var device = new HubClient(_port, "SipClientHub", new NameValueCollection { { "sipUsername", sipUsername } });
            device.Connect();
            return device;
        }

        [Fact]
        public void DeviceConnectsSendsAndReceives()
        {
            HubClient bob = ConnectDevice("bob");
            bob.Invoke("Send", "sip:bob@127.0.0.1", "MSG_ID=1");
            // A message from the service to the device raises no service event, so the expected
            // list ends with the received one.
            _service.SendMessage("sip:bob@127.0.0.1", "MSG_ID=2");

            Assert.Equal(new[]
            {
                "starting http://+:" + _port + "/signalr",
                "started",
                "connected bob " + bob.ConnectionId,
                "received MSG_ID=1 from sip:bob@127.0.0.1"
            }, Events);
            // The device must have received exactly one Send call, carrying only the message body.
            KeyValuePair<string, object[]> call = Assert.Single(bob.ReceivedCalls);
            Assert.Equal("Send", call.Key);
            Assert.Equal(new object[] { "MSG_ID=2" }, call.Value);
        }

        [Fact]
        public void MessageToAnAbsentDeviceIsAnError()
        {
            HubClient bob = ConnectDevice("bob");

            // Only bob is connected, so a message for amy must end in the error event and must not
            // reach bob.
            _service.SendMessage("sip:amy@127.0.0.1", "MSG_ID=3");

            Assert.Equal("error", Events.Last());
            Assert.Empty(bob.ReceivedCalls);
        }

        [Fact]
        public void OnlyTheCurrentConnectionsDisconnectCounts()
        {
            HubClient oldConnection = ConnectDevice("bob");
            // A second connection under the same username replaces the first as the one the
            // service tracks.
            HubClient newConnection = ConnectDevice("bob");

            // Dropping the replaced connection must raise no disconnected event; only the current
            // connection's drop is reported, with its id.
            oldConnection.Disconnect();
            Assert.DoesNotContain(Events, e => e.StartsWith("disconnected"));

            newConnection.Disconnect();
            Assert.Equal("disconnected bob " + newConnection.ConnectionId, Events.Last());
        }
    }
}
