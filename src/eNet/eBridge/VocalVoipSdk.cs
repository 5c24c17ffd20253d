/*
 * Wraps the Vocal SDK Adapter as the IVoipSdk used by the bridge, turning settings into SDK calls
 * and SDK events into ISdkController callbacks. BeginInitializing runs the setup chain (reset the
 * call, attach handlers, start the SDK with local IP and ports, load devices, apply levels, SRTP,
 * codecs and effects) and reports the result, and Uninitialize reverses it. A single CallInfo
 * instance tracks the one call in progress: Dial and the incoming-call handler fill it, the
 * connected handlers move it to Connected, and the error and disconnect handlers clear it through
 * ResetCall. WavePlayer plays the ring, connected and disconnected tones at each transition.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using JetBrains.Annotations;
using NLog;
using Telranor.SipClient;
using VocalSdk.Library;
using VocalSdk.Library.Logging;

namespace Telranor.eNet.eBridge
{
    internal class VocalVoipSdk : IVoipSdk
    {
        private readonly Settings _settings;
        private readonly ISdkController _sdkController;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The same instance is kept for the object's lifetime; ResetCall clears its fields in
        /// place instead of replacing it.
        /// </summary>
        [NotNull]
        private CallInfo _callInfo = new CallInfo();

        private readonly Adapter _vocalSdk;
        private readonly WavePlayer _wavePlayer;

        public VocalVoipSdk(Settings settings, ISdkController sdkController)
        {
            _settings = settings;
            _sdkController = sdkController;
            _vocalSdk = new Adapter(null, null, null);
            _wavePlayer = new WavePlayer(settings);
        }

        /// <summary>
        /// Runs Initialize on the calling thread, with the status event sent before it and the
        /// success or failure reported afterwards.
        /// </summary>
        public void BeginInitializing()
        {
            _sdkController.OnAddStatusEvent(Status.Ids.InitializingVideoSdk);

            bool success = Initialize();

            _sdkController.OnSdkInitializedEvent(success);
        }

        /// <summary>
        /// Steps stop at the first one that returns false. Handlers are attached before the SDK
        /// starts, and a failure later in the chain leaves them attached.
        /// </summary>
        private bool Initialize()
        {
            ResetCall();
            InitializeEventHandlers();

            if (!InitializeVocalSdk())
            {
                return false;
            }

            if (!LoadDevices())
            {
                return false;
            }

            SetAudioDevices();
            SetMicLevel(_settings.Audio.MicLevel);
            SetSpeakerVolume(_settings.Audio.SpeakerVolume);

            if (!ConfigureSdk())
            {
                return false;
            }

            if (!InitializeAccount())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The local IP is found by the socket probe below; an exception from that probe propagates
        /// out through Initialize and BeginInitializing.
        /// </summary>
        private bool InitializeVocalSdk()
        {
            var initInfo = new InitInfo
                           {
                               LocalIp = GetLocalIpAddress(_settings.Network.LocalIpProbeAddress),
                               LocalSipPort = _settings.SipClient.LocalSipPort,
                               RemoteSipPort = _settings.SipClient.RemoteSipPort,
                               SipSessionTimeout = _settings.SipClient.SipSessionTimeout,
                               RtpSessionTimeout = _settings.SipClient.RtpSessionTimeout,
                               EnableVocalLogging = true,
                               SipServerInfo = new SipServerInfo
                                               {
                                                   ServerMode = ServerMode.IpPbx,
                                                   DisplayName = _settings.SipAccount.DisplayName,
                                                   Username = _settings.SipAccount.Username
                                               }
                           };
            return _vocalSdk.Initialize(initInfo);
        }

        private static string GetLocalIpAddress(string probeAddress)
        {
            const int SMALINUX_PORT = 65530;
            var localIpAddress = "0.0.0.0";
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
            {
                socket.Connect(probeAddress, SMALINUX_PORT);
                var endPoint = socket.LocalEndPoint as IPEndPoint;
                if (endPoint != null)
                {
                    localIpAddress = endPoint.Address.ToString();
                }
            }
            return localIpAddress;
        }

        /// <summary>
        /// This is the reverse of Initialize: the SDK stops first, then handlers are detached and
        /// the call info is cleared.
        /// </summary>
        public void Uninitialize()
        {
            _vocalSdk.Uninitialize();
            UninitializeEventHandlers();
            ResetCall();
        }

        public bool BeginLoadingDevices()
        {
            return LoadDevices();
        }

        /// <summary>
        /// The device lists are cleared and rebuilt from the SDK scan. A device that is both
        /// speaker and mic goes into both lists with the same Id. The method always returns true,
        /// and OnDevicesLoadedEvent fires only after both lists are filled.
        /// </summary>
        private bool LoadDevices()
        {
            _settings.Audio.SpeakerDevices.Clear();
            _settings.Audio.MicDevices.Clear();

            foreach (AudioDevice audioDevice in _vocalSdk.LoadAudioDevices())
            {
                if (audioDevice.IsSpeaker)
                {
                    _settings.Audio.SpeakerDevices.Add(new Device
                                                       {
                                                           Id = audioDevice.Index,
                                                           Name = audioDevice.Name
                                                       });
                }
                if (audioDevice.IsMic)
                {
                    _settings.Audio.MicDevices.Add(new Device
                                                   {
                                                       Id = audioDevice.Index,
                                                       Name = audioDevice.Name
                                                   });
                }
            }

            _sdkController.OnDevicesLoadedEvent();

            return true;
        }

        /// <summary>
        /// Only the audio RTP port range is passed to the SDK. The results of SetAudioEffects are
        /// discarded, so this step returns true.
        /// </summary>
        private bool ConfigureSdk()
        {
            _vocalSdk.SetSipSessionTimer(_settings.SipClient.SipSessionTimeout);
            _vocalSdk.SetRtpSessionTimer(_settings.SipClient.RtpSessionTimeout);

            _vocalSdk.SetRtpPortRange(_settings.Network.MinAudioRtpPort, _settings.Network.MaxAudioRtpPort);

            SetSrtpPolicy();
            SetAudioCodecs();
            SetAudioEffects();

            return true;
        }

        private bool InitializeAccount()
        {
            bool success = true;
            if (!success)
            {
                _sdkController.OnAddStatusEvent(Status.Ids.ErrorInitializingSipAccount);
            }

            _sdkController.OnInitializedAccountEvent(success);

            return success;
        }

        /// <summary>
        /// Builds the codec list in a fixed order (G.711 u-law, G.711 a-law, G.729, G.722, AMR,
        /// Speex, iLBC, GSM, telephone events), so with the defaults the SDK gets [G711_ULAW,
        /// G711_ALAW, G729_AB].
        /// </summary>
        public void SetAudioCodecs()
        {
            var enabledCodecs = new List<CodecId>();
            if (_settings.Audio.EnableG711uLawCodec)
            {
                enabledCodecs.Add(CodecId.G711_ULAW);
            }
            if (_settings.Audio.EnableG711aLawCodec)
            {
                enabledCodecs.Add(CodecId.G711_ALAW);
            }
            if (_settings.Audio.EnableG729Codec)
            {
                enabledCodecs.Add(CodecId.G729_AB);
            }
            if (_settings.Audio.EnableG722Codec)
            {
                enabledCodecs.Add(CodecId.G722);
            }
            if (_settings.Audio.EnableAmrCodec)
            {
                enabledCodecs.Add(CodecId.AMR);
            }
            if (_settings.Audio.EnableSpeexCodec)
            {
                enabledCodecs.Add(CodecId.SPEEX_NB);
            }
            if (_settings.Audio.EnableIlbcCodec)
            {
                enabledCodecs.Add(CodecId.ILBC);
            }
            if (_settings.Audio.EnableGsmCodec)
            {
                enabledCodecs.Add(CodecId.GSM);
            }
            if (_settings.Audio.EnableDtmfCodec)
            {
                enabledCodecs.Add(CodecId.TEL);
            }

            _vocalSdk.SetAudioCodecs(enabledCodecs);
        }

        /// <summary>
        /// The &amp;= chain calls all three setters even after one fails, and returns true only if
        /// all three succeed.
        /// </summary>
        public bool SetAudioEffects()
        {
            var success = true;
            success &= _vocalSdk.SetEchoCancellation(_settings.Audio.EnableAcousticEchoCancellation);
            success &= _vocalSdk.SetComfortNoiseGenerator(_settings.Audio.EnableComfortNoiseGenerator);
            success &= _vocalSdk.SetAutomaticGainControl(_settings.Audio.EnableAutomaticGainControl);

            return success;
        }

        public void SetSrtpPolicy()
        {
            switch (_settings.Network.SrtpPolicy)
            {
                case NetworkSettings.SrtpPolicies.Preferred:
                case NetworkSettings.SrtpPolicies.Forced:
                    _vocalSdk.EnableSrtp(true);
                    break;

                default:
                    _vocalSdk.EnableSrtp(false);
                    break;
            }
        }

        /// <summary>
        /// Both the mic and the speaker are set even if the first call fails; the result is true
        /// only if both succeed.
        /// </summary>
        public bool SetAudioDevices()
        {
            var success = true;
            success &= _vocalSdk.SetMic(_settings.Audio.SpeakerPhoneMicName);
            success &= _vocalSdk.SetSpeaker(_settings.Audio.SpeakerphoneSpeakerName);

            return success;
        }

        public bool SetMicLevel(int level)
        {
            return _vocalSdk.SetMicLevel(level);
        }

        public bool SetSpeakerVolume(int level)
        {
            return _vocalSdk.SetVolume(level);
        }

        /// <summary>
        /// Returns the live instance rather than a copy, so later ResetCall or handler updates are
        /// visible through a reference kept by the caller.
        /// </summary>
        public CallInfo GetCallInfo()
        {
            return _callInfo;
        }

        /// <summary>
        /// The old state and address are logged before they are wiped. Callers that still need the
        /// address copy it first.
        /// </summary>
        private void ResetCall()
        {
            _logger.Log(LogLevel.Trace, string.Format("Resetting call info structure (state = {0}; address = {1})", _callInfo.CallState,
                                                      _callInfo.RemoteSipAddress));
            _callInfo.CallState = CallState.Idle;
            _callInfo.SessionId = 0;
            _callInfo.RemoteDisplayName = "";
            _callInfo.RemoteSipAddress = "";
        }

        /// <summary>
        /// Returns a DialResult describing the outcome instead of throwing. The call info and
        /// OnDialingEvent are updated only on the Success path.
        /// </summary>
        public DialResult Dial(PairedDevice pairedDevice)
        {
            if (string.IsNullOrEmpty(pairedDevice.IpAddress))
            {
                var msg = "Cannot P2P call " + pairedDevice.DisplayName + ", because there is no IP address.";
                _sdkController.OnAddStatusEvent(Status.Ids.ErrorDialing, msg);
                _logger.Log(LogLevel.Error, msg);
                return DialResult.ErrorDialing;
            }

            string sipAddress = pairedDevice.GetP2pSipAddress();

            // With a call already active, the new address is compared with the stored one. If the
            // username and IP both match, the result depends on whether the call is still dialing
            // or already connected. If only the username matches, the result shows an IP change.
            // Any other address is refused as another call in progress.
            if (_callInfo.CallState != CallState.Idle)
            {
                bool usernamesAreTheSame = Utilities.Sip.AreSipUsernamesTheSame(sipAddress, _callInfo.RemoteSipAddress);
                bool ipAddressesAreTheSame = Utilities.Sip.AreIpsTheSame(sipAddress, _callInfo.RemoteSipAddress);

                if (usernamesAreTheSame && ipAddressesAreTheSame)
                {
                    if (_callInfo.CallState == CallState.DialingOut)
                    {
                        return DialResult.AlreadyDialingSpecifiedDestination;
                    }
                    return DialResult.AlreadyOnCallWithSpecifiedDestination;
                }

                if (usernamesAreTheSame && !ipAddressesAreTheSame)
                {
                    if (_callInfo.CallState == CallState.DialingOut)
                    {
                        return DialResult.DialingTheSameUsernameButDifferentIp;
                    }
                    return DialResult.OnCallWithTheSameUsernameButDifferentIp;
                }

                // The disconnected tone signals the refusal. In XP compatibility mode WavePlayer
                // stops the current sound instead.
                _sdkController.OnAddStatusEvent(Status.Ids.AnotherCallInProgress);
                _wavePlayer.Play(WaveType.Disconnected);
                return DialResult.AnotherCallInProgress;
            }

            _sdkController.OnAddStatusEvent(Status.Ids.Dialing, "remote IP address: " + sipAddress);
            // The SDK receives the address without "sip:", while _callInfo keeps the full address
            // so that the Utilities.Sip comparisons above and the controller events use the
            // prefixed form.
            _vocalSdk.Dial(sipAddress.Replace("sip:", ""));

            _callInfo.CallState = CallState.DialingOut;
            _callInfo.RemoteDisplayName = pairedDevice.DisplayName;
            _callInfo.RemoteSipAddress = sipAddress;
            _sdkController.OnDialingEvent(sipAddress);

            return DialResult.Success;
        }

        /// <summary>
        /// Only a call in RingingIn can be answered. On success the state stays RingingIn until the
        /// SDK raises OnIncomingCallAnswered.
        /// </summary>
        public bool Answer()
        {
            if (_callInfo.CallState != CallState.RingingIn)
            {
                return false;
            }

            if (_settings.Audio.EnableXpCompatibilityAudioMode)
            {
                // Outside XP mode the looping ring keeps going until the Connected tone is played
                // on the same SoundPlayer.
                _wavePlayer.Stop(); // If XP Compatibility mode is enabled, then the incoming ring needs to be stopped before answering
            }

            // On failure the address is saved before ResetCall clears it, so OnCallAnsweredEvent
            // can still report which call failed.
            bool success = _vocalSdk.Answer();
            if (!success)
            {
                _sdkController.OnAddStatusEvent(Status.Ids.ErrorAnsweringCall);
                var failedSipAddress = _callInfo.RemoteSipAddress;
                ResetCall();
                _wavePlayer.Play(WaveType.Disconnected);
                _sdkController.OnCallAnsweredEvent(failedSipAddress, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The SDK hang-up runs first, and its result is what this method returns.
        /// </summary>
        public bool HangUp()
        {
            bool success = _vocalSdk.HangUp();

            var waitingForUserInputCallStates = new List<Adapter.CallStates>
                                                           {
                                                               Adapter.CallStates.DIALING_OUT,
                                                               Adapter.CallStates.RINGING_IN
                                                           };
            // If the SDK still reports DIALING_OUT or RINGING_IN after the hang-up, the disconnect
            // handler is invoked here as a local hang-up. In other states the call info is cleared
            // only when VocalSdkOnCallDisconnected runs from the SDK event.
            if (waitingForUserInputCallStates.Contains(_vocalSdk.CallState))
            {
                VocalSdkOnCallDisconnected(isDisconnectedRemotely: false);
            }

            return success;
        }

        public void SendOutOfSessionMessage(string message, string sipAddress)
        {
            _vocalSdk.SendOutOfDialogMessage(message, sipAddress);
        }

        /// <summary>
        /// Each handler attached here has a matching detach in UninitializeEventHandlers; the two
        /// lists must be kept in step.
        /// </summary>
        private void InitializeEventHandlers()
        {
            _vocalSdk.OnOutgoingCallRinging += VocalSdkOnOutgoingCallRinging;
            _vocalSdk.OnOutgoingCallConnected += VocalSdkOnOutgoingCallConnected;
            _vocalSdk.OnOutgoingCallRejected += VocalSdkOnOutgoingCallRejected;
            _vocalSdk.OnOutgoingCallTimedOut += VocalSdkOnOutgoingCallTimedOut;
            _vocalSdk.OnOutgoingCallBusy += VocalSdkOnOutgoingCallBusy;
            _vocalSdk.OnIncomingCall += VocalSdkOnOnIncomingCall;
            _vocalSdk.OnIncomingCallAnswered += VocalSdkOnIncomingCallAnswered;
            _vocalSdk.OnCallDisconnected += VocalSdkOnCallDisconnected;
            _vocalSdk.OnReceivedMessage += VocalSdkOnOnReceivedMessage;
            _vocalSdk.OnLogMessage += VocalSdkOnOnLogMessage;
        }

        private void UninitializeEventHandlers()
        {
            _vocalSdk.OnOutgoingCallRinging -= VocalSdkOnOutgoingCallRinging;
            _vocalSdk.OnOutgoingCallConnected -= VocalSdkOnOutgoingCallConnected;
            _vocalSdk.OnOutgoingCallRejected -= VocalSdkOnOutgoingCallRejected;
            _vocalSdk.OnOutgoingCallTimedOut -= VocalSdkOnOutgoingCallTimedOut;
            _vocalSdk.OnOutgoingCallBusy -= VocalSdkOnOutgoingCallBusy;
            _vocalSdk.OnIncomingCall -= VocalSdkOnOnIncomingCall;
            _vocalSdk.OnIncomingCallAnswered -= VocalSdkOnIncomingCallAnswered;
            _vocalSdk.OnCallDisconnected -= VocalSdkOnCallDisconnected;
            _vocalSdk.OnReceivedMessage -= VocalSdkOnOnReceivedMessage;
            _vocalSdk.OnLogMessage -= VocalSdkOnOnLogMessage;
        }

        private void VocalSdkOnOutgoingCallRinging()
        {
            _sdkController.OnAddStatusEvent(Status.Ids.Ringing);
        }

        private void VocalSdkOnOutgoingCallConnected()
        {
            _sdkController.OnAddStatusEvent(Status.Ids.OutgoingCallAnswered);
            _callInfo.CallState = CallState.Connected;
            _sdkController.OnOutgoingCallAnsweredEvent(_callInfo.RemoteSipAddress);
            _wavePlayer.Play(WaveType.Connected);
        }

        private void VocalSdkOnOutgoingCallRejected()
        {
            OnOutgoingCallError(SipCallErrorReason.CallRejected);
        }

        private void VocalSdkOnOutgoingCallTimedOut()
        {
            OnOutgoingCallError(SipCallErrorReason.CallTimedOut);
        }

        private void VocalSdkOnOutgoingCallBusy()
        {
            OnOutgoingCallError(SipCallErrorReason.CallBusy);
        }

        /// <summary>
        /// Shared path for the rejected, timed-out and busy events. The failure event fires before
        /// ResetCall, so the controller can still read the dialing state and address through
        /// GetCallInfo.
        /// </summary>
        private void OnOutgoingCallError(SipCallErrorReason reason)
        {
            // Events that arrive when no call is dialing out are logged and ignored, so an already
            // connected or cleared call is not reset by them.
            if (_callInfo.CallState != CallState.DialingOut)
            {
                _logger.Log(LogLevel.Info, string.Format("Ingoring OnOutgoingCallError({0}), because we are not dialing out (we are {1})", reason, _callInfo.CallState));
                return;
            }
            _sdkController.OnOutgoingCallFailedEvent(reason);
            ResetCall();
            _wavePlayer.Play(WaveType.Disconnected);
        }

        /// <summary>
        /// Replaces the call info with the caller's details and starts the looping ring tone before
        /// notifying the controller.
        /// </summary>
        private void VocalSdkOnOnIncomingCall(VocalSdk.Library.CallInfo callInfo)
        {
            _sdkController.OnAddStatusEvent(Status.Ids.IncomingCall);
            _callInfo.CallState = CallState.RingingIn;
            _callInfo.RemoteDisplayName = callInfo.DisplayName;
            // Builds the P2P SIP address from the username and IP so it has the same form Dial
            // stores, which lets the Utilities.Sip comparisons in Dial match an incoming call.
            _callInfo.RemoteSipAddress = Utilities.Sip.UsernameAndIpAddressToP2pSipAddress(callInfo.Username, callInfo.IpAddress);
            _wavePlayer.Play(WaveType.RingIn);
            _sdkController.OnIncomingCallEvent(new Contact
                                               {
                                                   DisplayName = callInfo.DisplayName,
                                                   SipAddress = _callInfo.RemoteSipAddress,
                                                   IpAddress = callInfo.IpAddress
                                               });
        }

        /// <summary>
        /// Moves the call to Connected; the Connected tone played on the shared SoundPlayer also
        /// replaces the looping ring.
        /// </summary>
        private void VocalSdkOnIncomingCallAnswered()
        {
            _sdkController.OnAddStatusEvent(Status.Ids.AnsweredCall);
            _callInfo.CallState = CallState.Connected;
            _wavePlayer.Play(WaveType.Connected);
            _sdkController.OnCallAnsweredEvent(_callInfo.RemoteSipAddress, true);
        }

        /// <summary>
        /// Also runs directly from HangUp with isDisconnectedRemotely false.
        /// </summary>
        private void VocalSdkOnCallDisconnected(bool isDisconnectedRemotely)
        {
            if (isDisconnectedRemotely)
            {
                _sdkController.OnAddStatusEvent(Status.Ids.CallHungUpRemotely);
            }
            else
            {
                _sdkController.OnAddStatusEvent(Status.Ids.CallHungUpLocally);
            }
            // The address is copied before ResetCall clears it, so OnHungUpEvent reports the call
            // that ended.
            var endedSipAddress = _callInfo.RemoteSipAddress;
            ResetCall();
            _wavePlayer.Play(WaveType.Disconnected);
            _sdkController.OnHungUpEvent(endedSipAddress);
        }

        /// <summary>
        /// Converts the sender's username and remote address into the P2P SIP address form before
        /// passing the message body on.
        /// </summary>
        private void VocalSdkOnOnReceivedMessage(MessageInfo messageInfo)
        {
            string p2pSipAddress = Utilities.Sip.UsernameAndIpAddressToP2pSipAddress(messageInfo.Username, messageInfo.RemoteAddress);
            _sdkController.ReceivedSipMessage(messageInfo.Body, p2pSipAddress);
        }

        private void VocalSdkOnOnLogMessage(string logMessage)
        {
            _sdkController.OnReceivedLogMessage(logMessage);
        }
    }
}
