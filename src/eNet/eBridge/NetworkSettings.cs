/*
 * Holds the network settings: the SRTP policy with its string form, the RTP and RTCP port ranges,
 * and the address used to find the local IP. The constructor sets defaults, and the two conversion
 * methods map the policy to and from text.
 */
namespace Telranor.eNet.eBridge
{
    public class NetworkSettings
    {
        public const string NO_SRTP_POLICY_STRING        = "NONE";
        public const string PREFERRED_SRTP_POLICY_STRING = "PREFERRED";
        public const string FORCED_SRTP_POLICY_STRING    = "FORCED";

        /// <summary>
        /// Each Min/Max pair is an inclusive range; for example, the default audio RTP range 20000
        /// to 20024 spans 25 ports. VocalVoipSdk.ConfigureSdk passes the audio RTP pair to the SDK.
        /// </summary>
        public SrtpPolicies SrtpPolicy { get; set; }
        public int MinAudioRtpPort     { get; set; }
        public int MaxAudioRtpPort     { get; set; }
        public int MinVideoRtpPort     { get; set; }
        public int MaxVideoRtpPort     { get; set; }
        public int MinAudioRtcpPort    { get; set; }
        public int MaxAudioRtcpPort    { get; set; }
        public int MinVideoRtcpPort    { get; set; }
        public int MaxVideoRtcpPort    { get; set; }
        /// <summary>
        /// The address VocalVoipSdk connects a UDP socket towards (no packet is sent) to learn
        /// which local IP address reaches it.
        /// </summary>
        public string LocalIpProbeAddress { get; set; }

        public NetworkSettings()
        {
            SrtpPolicy = SrtpPolicies.None;
            MinAudioRtpPort = 20000;
            MaxAudioRtpPort = 20024;
            MinVideoRtpPort = 20026;
            MaxVideoRtpPort = 20049;
            MinAudioRtcpPort = 20050;
            MaxAudioRtcpPort = 20074;
            MinVideoRtcpPort = 20076;
            MaxVideoRtcpPort = 20099;
            LocalIpProbeAddress = "10.0.2.4";
        }

        /// <summary>
        /// An undefined enum value maps to "PREFERRED".
        /// </summary>
        public string SrtpPolicyToString(SrtpPolicies srtpPolicy)
        {
            switch (srtpPolicy)
            {
                case SrtpPolicies.None:
                    return NO_SRTP_POLICY_STRING;
                case SrtpPolicies.Preferred:
                    return PREFERRED_SRTP_POLICY_STRING;
                case SrtpPolicies.Forced:
                    return FORCED_SRTP_POLICY_STRING;
                default:
                    return PREFERRED_SRTP_POLICY_STRING;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "none", an empty string or null all return
        /// Preferred, not the constructor default None.
        /// </summary>
        public SrtpPolicies StringToSrtpPolicy(string srtpPolicyString)
        {
            switch (srtpPolicyString)
            {
                case NO_SRTP_POLICY_STRING:
                    return SrtpPolicies.None;
                case PREFERRED_SRTP_POLICY_STRING:
                    return SrtpPolicies.Preferred;
                case FORCED_SRTP_POLICY_STRING:
                    return SrtpPolicies.Forced;
            }
            return SrtpPolicies.Preferred;
        }

        /// <summary>
        /// VocalVoipSdk.SetSrtpPolicy enables SRTP for both Preferred and Forced and disables it
        /// for None.
        /// </summary>
        public enum SrtpPolicies
        {
            None,
            Preferred,
            Forced
        }
    }
}
