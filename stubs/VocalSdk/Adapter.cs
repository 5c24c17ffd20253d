// Stand-in for the Vocal voice engine (VocalSdk.Library.Adapter), a commercial engine that no
// registry here serves. It carries no audio and opens no sockets: adapters in one process find
// each other through a table keyed by IP address and SIP port, so a second adapter plays the
// device. Events are raised in order on another thread, a short signalling delay after the call
// that caused them. No sound hardware stands behind it: it lists no audio devices, and the
// audio and network setters keep their values and return true.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using VocalSdk.Library.Logging;

namespace VocalSdk.Library
{
    public class Adapter
    {
        public enum CallStates
        {
            IDLE,
            DIALING_OUT,
            RINGING_IN,
            CONNECTED
        }

        private const int SIGNALLING_DELAY_IN_MILLISECONDS = 20;
        private const string NO_SPACE_FOR_NEW_CALL_LOG_MESSAGE = "unable to create space for new call";

        /// <summary>
        /// Every initialized adapter of the process by "ip:port"; also the lock for all call state.
        /// </summary>
        private static readonly Dictionary<string, Adapter> _adapters = new Dictionary<string, Adapter>();

        private readonly Dictionary<string, object> _configuration = new Dictionary<string, object>();
        private InitInfo _initInfo;
        private Adapter _peer;
        private Task _events = Task.FromResult(0);

        public event Action OnOutgoingCallRinging;
        public event Action OnOutgoingCallConnected;
        public event Action OnOutgoingCallRejected;
        public event Action OnOutgoingCallTimedOut;
        public event Action OnOutgoingCallBusy;
        public event Action<CallInfo> OnIncomingCall;
        public event Action OnIncomingCallAnswered;
        public event Action<bool> OnCallDisconnected;
        public event Action<MessageInfo> OnReceivedMessage;
        public event LogMessageHandler OnLogMessage;

        /// <summary>
        /// The engine's three arguments; VocalVoipSdk passes null for each and the stand-in uses
        /// none.
        /// </summary>
        public Adapter(object argument1, object argument2, object argument3)
        {
        }

        /// <summary>
        /// After a hang-up while dialing out or ringing in, this still reads DIALING_OUT or
        /// RINGING_IN, as the engine does, although the adapter is free for the next call.
        /// </summary>
        public CallStates CallState { get; private set; }

        /// <summary>
        /// Fails when another adapter already holds the same IP address and SIP port.
        /// </summary>
        public bool Initialize(InitInfo initInfo)
        {
            lock (_adapters)
            {
                string key = GetKey(initInfo.LocalIp, initInfo.LocalSipPort);
                if (_adapters.ContainsKey(key))
                {
                    return false;
                }

                _adapters.Add(key, this);
                _initInfo = initInfo;
                return true;
            }
        }

        public void Uninitialize()
        {
            lock (_adapters)
            {
                if (_initInfo != null)
                {
                    _adapters.Remove(GetKey(_initInfo.LocalIp, _initInfo.LocalSipPort));
                    _initInfo = null;
                }
            }
        }

        public List<AudioDevice> LoadAudioDevices()
        {
            return new List<AudioDevice>();
        }

        public void SetSipSessionTimer(int seconds) { Keep("SipSessionTimer", seconds); }
        public void SetRtpSessionTimer(int seconds) { Keep("RtpSessionTimer", seconds); }
        public void SetRtpPortRange(int minPort, int maxPort) { Keep("RtpPortRange", new[] { minPort, maxPort }); }
        public void SetAudioCodecs(List<CodecId> codecs) { Keep("AudioCodecs", codecs); }
        public void EnableSrtp(bool enable) { Keep("Srtp", enable); }
        public bool SetEchoCancellation(bool enable) { return Keep("EchoCancellation", enable); }
        public bool SetComfortNoiseGenerator(bool enable) { return Keep("ComfortNoiseGenerator", enable); }
        public bool SetAutomaticGainControl(bool enable) { return Keep("AutomaticGainControl", enable); }
        public bool SetMic(string name) { return Keep("Mic", name); }
        public bool SetSpeaker(string name) { return Keep("Speaker", name); }
        public bool SetMicLevel(int level) { return Keep("MicLevel", level); }
        public bool SetVolume(int volume) { return Keep("Volume", volume); }

        /// <summary>
        /// Calls the adapter at the destination's IP address and this adapter's remote SIP port.
        /// Nobody there times out; an adapter that is not free answers busy and logs that it has
        /// no space for a new call; otherwise it rings.
        /// </summary>
        public void Dial(string destination)
        {
            lock (_adapters)
            {
                CallState = CallStates.DIALING_OUT;

                Adapter peer = FindRemoteAdapter(destination);
                if (peer == null)
                {
                    Raise(() =>
                    {
                        lock (_adapters)
                        {
                            CallState = CallStates.IDLE;
                        }
                        OnOutgoingCallTimedOut?.Invoke();
                    });
                    return;
                }

                if (peer._peer != null)
                {
                    CallState = CallStates.IDLE;
                    Raise(() => OnOutgoingCallBusy?.Invoke());
                    peer.Raise(() => peer.OnLogMessage?.Invoke(NO_SPACE_FOR_NEW_CALL_LOG_MESSAGE));
                    return;
                }

                _peer = peer;
                peer._peer = this;
                peer.CallState = CallStates.RINGING_IN;

                var callInfo = new CallInfo
                               {
                                   DisplayName = _initInfo.SipServerInfo.DisplayName,
                                   Username = _initInfo.SipServerInfo.Username,
                                   IpAddress = _initInfo.LocalIp
                               };
                peer.Raise(() => peer.OnIncomingCall?.Invoke(callInfo));
                Raise(() => OnOutgoingCallRinging?.Invoke());
            }
        }

        public bool Answer()
        {
            lock (_adapters)
            {
                Adapter peer = _peer;
                if (CallState != CallStates.RINGING_IN || peer == null)
                {
                    return false;
                }

                CallState = CallStates.CONNECTED;
                peer.CallState = CallStates.CONNECTED;
                Raise(() => OnIncomingCallAnswered?.Invoke());
                peer.Raise(() => peer.OnOutgoingCallConnected?.Invoke());
                return true;
            }
        }

        /// <summary>
        /// A connected call ends at both ends. While still dialing out or ringing in, only the
        /// other end is told (disconnected, or rejected at a caller); this end reports nothing.
        /// </summary>
        public bool HangUp()
        {
            lock (_adapters)
            {
                Adapter peer = _peer;
                if (peer == null)
                {
                    return false;
                }

                _peer = null;
                peer._peer = null;
                peer.CallState = CallStates.IDLE;

                if (CallState == CallStates.CONNECTED)
                {
                    CallState = CallStates.IDLE;
                    Raise(() => OnCallDisconnected?.Invoke(false));
                    peer.Raise(() => peer.OnCallDisconnected?.Invoke(true));
                }
                else if (CallState == CallStates.DIALING_OUT)
                {
                    peer.Raise(() => peer.OnCallDisconnected?.Invoke(true));
                }
                else
                {
                    peer.Raise(() => peer.OnOutgoingCallRejected?.Invoke());
                }

                return true;
            }
        }

        /// <summary>
        /// Delivers the message to the adapter at the SIP address's IP, if there is one.
        /// </summary>
        public void SendOutOfDialogMessage(string message, string sipAddress)
        {
            lock (_adapters)
            {
                Adapter peer = FindRemoteAdapter(sipAddress);
                if (peer == null)
                {
                    return;
                }

                var messageInfo = new MessageInfo
                                  {
                                      Username = _initInfo.SipServerInfo.Username,
                                      RemoteAddress = _initInfo.LocalIp,
                                      Body = message
                                  };
                peer.Raise(() => peer.OnReceivedMessage?.Invoke(messageInfo));
            }
        }

        private bool Keep(string name, object value)
        {
            _configuration[name] = value;
            return true;
        }

        /// <summary>
        /// The address is "user@ip", with or without "sip:".
        /// </summary>
        private Adapter FindRemoteAdapter(string address)
        {
            string ipAddress = address.Substring(address.LastIndexOf('@') + 1);

            Adapter adapter;
            _adapters.TryGetValue(GetKey(ipAddress, _initInfo.RemoteSipPort), out adapter);
            return adapter;
        }

        private static string GetKey(string ipAddress, int port)
        {
            return ipAddress + ":" + port;
        }

        private void Raise(Action action)
        {
            lock (_adapters)
            {
                _events = _events.ContinueWith(previous =>
                {
                    Thread.Sleep(SIGNALLING_DELAY_IN_MILLISECONDS);
                    action();
                });
            }
        }
    }
}
