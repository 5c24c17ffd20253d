// Stand-in for the data types of the Vocal voice engine (VocalSdk.Library), a commercial engine
// that no registry here serves: only the members that VocalVoipSdk uses. See Adapter.cs.
namespace VocalSdk.Library
{
    public enum ServerMode
    {
        IpPbx
    }

    public enum CodecId
    {
        G711_ULAW,
        G711_ALAW,
        G729_AB,
        G722,
        AMR,
        SPEEX_NB,
        ILBC,
        GSM,
        TEL
    }

    public class SipServerInfo
    {
        public ServerMode ServerMode { get; set; }
        public string DisplayName { get; set; }
        public string Username { get; set; }
    }

    public class InitInfo
    {
        public string LocalIp { get; set; }
        public int LocalSipPort { get; set; }
        public int RemoteSipPort { get; set; }
        public int SipSessionTimeout { get; set; }
        public int RtpSessionTimeout { get; set; }
        public bool EnableVocalLogging { get; set; }
        public SipServerInfo SipServerInfo { get; set; }
    }

    public class AudioDevice
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public bool IsSpeaker { get; set; }
        public bool IsMic { get; set; }
    }

    /// <summary>
    /// The caller of an incoming call.
    /// </summary>
    public class CallInfo
    {
        public string DisplayName { get; set; }
        public string Username { get; set; }
        public string IpAddress { get; set; }
    }

    /// <summary>
    /// An out-of-dialog SIP MESSAGE and its sender.
    /// </summary>
    public class MessageInfo
    {
        public string Username { get; set; }
        public string RemoteAddress { get; set; }
        public string Body { get; set; }
    }
}

namespace VocalSdk.Library.Logging
{
    public delegate void LogMessageHandler(string logMessage);
}
