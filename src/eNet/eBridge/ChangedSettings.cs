/*
 * A set of flags, one per settings area such as SIP account, video, audio, ports or SRTP, that
 * mark which groups of settings changed. All flags start false and the class holds no logic of its
 * own.
 */
namespace Telranor.eNet.eBridge
{
    public class ChangedSettings
    {
        public bool SipAccount { get; set; }
        public bool VideoDevice { get; set; }
        public bool VideoResolution { get; set; }
        public bool VideoBitrate { get; set; }
        public bool VideoFramerate { get; set; }
        public bool VideoCodec { get; set; }
        public bool LocalVideoTitle { get; set; }
        public bool RemoteVideoTitle { get; set; }
        public bool AudioDevice { get; set; }
        public bool SpeakerVolume { get; set; }
        public bool MicLevel { get; set; }
        public bool AudioCodec { get; set; }
        public bool AudioEffect { get; set; }
        public bool CommPort { get; set; }
        public bool SrtpPolicy { get; set; }
        public bool Ports { get; set; }
    }
}
