/*
 * Declares the VoIP SDK's option sets as enums: SRTP policy, gain, noise and echo handling, video
 * resolution, recording, DTMF method, session refresh, transports, log level, stream callbacks,
 * recording formats and codec types.
 */
namespace PortSIP
{
    /// <summary>
    /// Members without explicit values are numbered from 0 in declaration order. Inserting or
    /// reordering members in these enums changes their numbers.
    /// </summary>
    public enum SRTP_POLICY
    {
        SRTP_POLICY_NONE,
        SRTP_POLICY_FORCE,
        SRTP_POLICY_PREFER
    }

    public enum AGC_MODES
    {
        AGC_NONE,
        AGC_DEFAULT,
        AGC_ADAPTIVE_ANALOG,
        AGC_ADAPTIVE_DIGITAL,
        AGC_FIXED_DIGITAL
    }

    public enum NS_MODES
    {
        NS_NONE,
        NS_DEFAULT,
        NS_Conference,
        NS_LOW_SUPPRESSION,
        NS_MODERATE_SUPPRESSION,
        NS_HIGH_SUPPRESSION,
        NS_VERY_HIGH_SUPPRESSION
    }

    public enum EC_MODES
    {
        EC_NONE,
        EC_DEFAULT,
        EC_CONFERENCE,
        EC_AEC,
        EC_AECM_1,
        EC_AECM_2,
        EC_AECM_3,
        EC_AECM_4
    }

    public enum VIDEO_RESOLUTION
    {
        VIDEO_NONE,
        VIDEO_QCIF,
        VIDEO_CIF,
        VIDEO_VGA,
        VIDEO_SVGA,
        VIDEO_XVGA,
        VIDEO_720P,
        VIDEO_QVGA
    }

    public enum RECORD_MODE
    {
        RECORD_NONE,
        RECORD_RECV,
        RECORD_SEND,
        RECORD_BOTH
    }

    public enum DTMF_METHOD
    {
        DTMF_RFC2833,
        DTMF_INFO
    }

    public enum SESSION_REFRESH_MODE
    {
        SESSION_REFERESH_UAC,
        SESSION_REFERESH_UAS
    }

    /// <summary>
    /// Each value is explicit, so declaration order does not matter. PCMU 0, GSM 3, PCMA 8, G722 9
    /// and G729 18 are the static RTP payload type numbers. The remaining values, except NONE at
    /// -1, lie in the dynamic RTP range 96–127.
    /// </summary>
    public enum AUDIOCODEC_TYPE
    {
        AUDIOCODEC_NONE = -1,
        AUDIOCODEC_G729 = 18,
        AUDIOCODEC_PCMA = 8,
        AUDIOCODEC_PCMU = 0,
        AUDIOCODEC_GSM = 3,
        AUDIOCODEC_G722 = 9,
        AUDIOCODEC_ILBC = 97,
        AUDIOCODEC_AMR = 98,
        AUDIOCODEC_AMRWB = 99,
        AUDIOCODEC_SPEEX = 100,
        AUDIOCODEC_SPEEXWB = 102,
        AUDIOCODEC_ISACWB = 103,
        AUDIOCODEC_ISACSWB = 104,
        AUDIOCODEC_G7221 = 121,
        AUDIOCODEC_OPUS = 105,
        AUDIOCODEC_DTMF = 101
    }

    public enum TRANSPORT_TYPE
    {
        TRANSPORT_UDP,
        TRANSPORT_TLS,
        TRANSPORT_TCP,
        TRANSPORT_PERS
    }

    /// <summary>
    /// NONE is -1 and ERROR is 1. WARNING, INFO and DEBUG count on from there to 4, so no member
    /// has the value 0.
    /// </summary>
    public enum PORTSIP_LOG_LEVEL
    {
        PORTSIP_LOG_NONE = -1,
        PORTSIP_LOG_ERROR = 1,
        PORTSIP_LOG_WARNING,
        PORTSIP_LOG_INFO,
        PORTSIP_LOG_DEBUG
    }

    public enum VIDEOSTREAM_CALLBACK_MODE
    {
        VIDEOSTREAM_NONE,
        VIDEOSTREAM_LOCAL,
        VIDEOSTREAM_REMOTE,
        VIDEOSTREAM_BOTH
    }

    public enum AUDIOSTREAM_CALLBACK_MODE
    {
        AUDIOSTREAM_NONE,
        AUDIOSTREAM_LOCAL_MIX,
        AUDIOSTREAM_LOCAL_PER_CHANNEL,
        AUDIOSTREAM_REMOTE_MIX,
        AUDIOSTREAM_REMOTE_PER_CHANNEL
    }

    /// <summary>
    /// WAVE starts at 1, which makes AMR 2.
    /// </summary>
    public enum AUDIO_RECORDING_FILEFORMAT
    {
        FILEFORMAT_WAVE = 1,
        FILEFORMAT_AMR
    }

    /// <summary>
    /// Both ids are negative.
    /// </summary>
    public enum CALLBACK_SESSION_ID
    {
        PORTSIP_LOCAL_MIX_ID = -1,
        PORTSIP_REMOTE_MIX_ID = -2
    }

    /// <summary>
    /// H263 at 34 is a static RTP payload type. The other codec values fall in the dynamic range.
    /// </summary>
    public enum VIDEOCODEC_TYPE
    {
        VIDEO_CODE_NONE = -1,
        VIDEO_CODEC_I420 = 113,
        VIDEO_CODEC_H263 = 34,
        VIDEO_CODEC_H263_1998 = 115,
        VIDEO_CODEC_H264 = 125,
        VIDEO_CODEC_VP8 = 120
    }
}
