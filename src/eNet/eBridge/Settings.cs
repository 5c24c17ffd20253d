/*
 * Holds the application's configuration in one object per area and stores it as key paths in an
 * XML file under the application data folder. The constructor creates every section with its own
 * defaults, makes sure the settings folder exists and binds the file path. Load reads the file and
 * copies each key into the sections, supplying a fallback for missing keys. It then upgrades
 * values from older file versions and stamps the current version. Save clears the store and writes
 * every key back, with the SIP password encrypted. Load and Save use the same key strings, so a
 * key renamed on only one side loses its value on the next round trip.
 */
using System;
using System.IO;

using Telranor.SipClient;
using Telranor.Utilities;

namespace Telranor.eNet.eBridge
{
    public class Settings
    {
        #region Constants
        /// <summary>
        /// Load checks the stored version against 0 and 1, then overwrites Version with this value.
        /// A later Save therefore records 2, and the upgrade steps do not run again.
        /// </summary>
        private const int SETTINGS_VERSION = 2;
        /// <summary>
        /// File name joined to the settings folder that the constructor builds.
        /// </summary>
        private const string SETTINGS_FILE_NAME = "SipClientSettings.xml";
        #endregion

        #region Fields
        /// <summary>
        /// The single backing store bound to the settings file path. Load fills it from disk, Save
        /// clears and rewrites it, and both read and write their keys through this instance.
        /// </summary>
        private XmlSettings _xmlSettings;
        #endregion

        #region Properties
        /// <summary>
        /// Holds the version read from the file only while Load runs. Load replaces it with
        /// SETTINGS_VERSION, and Save writes whatever value it has at that moment.
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// The section objects are get-only and created once in the constructor. Load overwrites
        /// their properties in place, so references to them held elsewhere keep seeing the loaded
        /// values.
        /// </summary>
        public AudioSettings Audio { get; }
        public MiscSettings Misc { get; }
        public NetworkSettings Network { get; }
        public SipAccountSettings SipAccount { get; }
        public VideoSettings Video { get; }
        public SipClientSettings SipClient { get; }
        public Telranor.SipClient.SignalR.Settings SignalR { get; }
        #endregion

        #region Locals
        /// <summary>
        /// Decrypts the SIP password during Load and encrypts it during Save. The password is plain
        /// text only in memory, and the file receives the encrypted form.
        /// </summary>
        private Crypto _crypto = new Crypto();
        #endregion

        #region Constructors and Destructor
        public Settings()
        {
            Audio = new AudioSettings();
            Misc = new MiscSettings();
            Network = new NetworkSettings();
            SipAccount = new SipAccountSettings();
            Video = new VideoSettings();
            SipClient = new SipClientSettings();
            SignalR = new Telranor.SipClient.SignalR.Settings();

            // Settings live in a "SIP Client\Settings" subfolder of the directory that
            // Paths.GetGdAppDataDirectory returns, joined with backslashes.
            var appDataDir = Paths.GetGdAppDataDirectory() + "\\SIP Client\\Settings";

            // Creating App Data Directory if it doesn't exist
            Directory.CreateDirectory(appDataDir);

            // Only the path is bound here; nothing is read until Load is called. Until then, every
            // section holds its constructor defaults and Version is 0.
            _xmlSettings = new XmlSettings(appDataDir + "\\" + SETTINGS_FILE_NAME);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Reads the file into the store, then copies every key into the section objects. For most
        /// keys the fallback passed to GetSetting is the property's current value, so a missing key
        /// keeps the constructor default. A few keys use literal fallbacks instead: audio mode,
        /// speaker volume, mic level, the account fields and the camera name. Flags are stored as
        /// text and parsed with Boolean.Parse, which accepts only "true" or "false" in any letter
        /// case. Any other text throws FormatException and ends Load partway through.
        /// </summary>
        public void Load()
        {
            _xmlSettings.Load();

            // When the key is absent the version is 0, and the upgrade checks at the end treat 0
            // as the oldest format.
            Version = _xmlSettings.GetSetting("version", 0);


            Audio.RingToneWavPath = _xmlSettings.GetSetting("audio/ring_tone_path", Audio.RingToneWavPath);
            // The mode is stored as text. "speakerphone" is the fallback string, and
            // Audio.StringToMode turns it into the mode value, so Save must write it with the
            // matching ModeToString.
            Audio.DefaultAudioMode = Audio.StringToMode(_xmlSettings.GetSetting("audio/default_mode", "speakerphone"));
            Audio.HeadsetMicName = _xmlSettings.GetSetting("audio/headset_mic_name", Audio.HeadsetMicName);
            Audio.HeadsetSpeakerName = _xmlSettings.GetSetting("audio/headset_speaker_name", Audio.HeadsetSpeakerName);
            Audio.SpeakerPhoneMicName = _xmlSettings.GetSetting("audio/speakerphone_mic_name", Audio.SpeakerPhoneMicName);
            Audio.SpeakerphoneSpeakerName = _xmlSettings.GetSetting("audio/speakerphone_speaker_name", Audio.SpeakerphoneSpeakerName);
            // Speaker volume and mic level fall back to the fixed numbers 100 and 0, not to the
            // current property values.
            Audio.SpeakerVolume = _xmlSettings.GetSetting("audio/speaker_volume", 100);
            Audio.MicLevel = _xmlSettings.GetSetting("audio/vocal_mic_level_db", 0);
            // Every flag round-trips as bool.ToString() text ("True" or "False"). The fallback is
            // the current value's text, so Boolean.Parse always gets valid input when the key is
            // missing.
            Audio.EnableG711uLawCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_g711_ulaw_codec", Audio.EnableG711uLawCodec.ToString()));
            Audio.EnableG711aLawCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_g711_alaw_codec", Audio.EnableG711aLawCodec.ToString()));
            Audio.EnableG729Codec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_g729_codec", Audio.EnableG729Codec.ToString()));
            Audio.EnableG722Codec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_g722_codec", Audio.EnableG722Codec.ToString()));
            Audio.EnableG7221Codec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_g7221_codec", Audio.EnableG7221Codec.ToString()));
            Audio.EnableAmrCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_amr_codec", Audio.EnableAmrCodec.ToString()));
            Audio.EnableAmrWbCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_amr_wb_codec", Audio.EnableAmrWbCodec.ToString()));
            Audio.EnableSpeexCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_speex_codec", Audio.EnableSpeexCodec.ToString()));
            Audio.EnableSpeexWbCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_speex_wb_codec", Audio.EnableSpeexWbCodec.ToString()));
            Audio.EnableIsacWbCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_isac_wb_codec", Audio.EnableIsacWbCodec.ToString()));
            Audio.EnableIsacSwbCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_isac_swb_codec", Audio.EnableIsacSwbCodec.ToString()));
            Audio.EnableIlbcCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_ilbc_codec", Audio.EnableIlbcCodec.ToString()));
            Audio.EnableGsmCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_gsm_codec", Audio.EnableGsmCodec.ToString()));
            Audio.EnableDtmfCodec = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_dtmf_codec", Audio.EnableDtmfCodec.ToString()));
            Audio.EnableAcousticEchoCancellation = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_acoustic_echo_cancellation", Audio.EnableAcousticEchoCancellation.ToString()));
            Audio.EnableAutomaticGainControl = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_automatic_gain_control", Audio.EnableAutomaticGainControl.ToString()));
            Audio.EnableVoiceActivityDetection = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_voice_activity_detection", Audio.EnableVoiceActivityDetection.ToString()));
            Audio.EnableComfortNoiseGenerator = Boolean.Parse(_xmlSettings.GetSetting("audio/enable_comfort_noise_generator", Audio.EnableComfortNoiseGenerator.ToString()));


            // Misc values are filed under the "call" and "gui" key paths, not under a "misc" path.
            Misc.EnableAutoAnswer = Boolean.Parse(_xmlSettings.GetSetting("call/enable_auto_answer", Misc.EnableAutoAnswer.ToString()));
            Misc.TargetDisplay = _xmlSettings.GetSetting("gui/target_display", Misc.TargetDisplay);


            // The policy is stored as text. The fallback is the current policy converted by
            // SrtpPolicyToString, so when the key is missing, StringToSrtpPolicy must turn that
            // text back into the same policy.
            Network.SrtpPolicy = Network.StringToSrtpPolicy(_xmlSettings.GetSetting("network/srtp_policy", Network.SrtpPolicyToString(Network.SrtpPolicy)));
            Network.MinAudioRtpPort = _xmlSettings.GetSetting("network/min_rtp_audio_port", Network.MinAudioRtpPort);
            Network.MaxAudioRtpPort = _xmlSettings.GetSetting("network/max_rtp_audio_port", Network.MaxAudioRtpPort);

            Network.MinVideoRtpPort = _xmlSettings.GetSetting("network/min_rtp_video_port", Network.MinVideoRtpPort);

            // Update the settings to coincide with our new defaults
            if (Network.MinVideoRtpPort == 20025)
            {
                // Only a stored value of exactly 20025 is raised by one, to 20026; any other value
                // is kept. The new number reaches the file on the next Save.
                Network.MinVideoRtpPort = 20026;
            }

            Network.MaxVideoRtpPort = _xmlSettings.GetSetting("network/max_rtp_video_port", Network.MaxVideoRtpPort);
            Network.MinAudioRtcpPort = _xmlSettings.GetSetting("network/min_rtcp_audio_port", Network.MinAudioRtcpPort);
            Network.MaxAudioRtcpPort = _xmlSettings.GetSetting("network/max_rtcp_audio_port", Network.MaxAudioRtcpPort);
            Network.MinVideoRtcpPort = _xmlSettings.GetSetting("network/min_rtcp_video_port", Network.MinVideoRtcpPort);

            // Update the settings to coincide with our new defaults
            if (Network.MinVideoRtcpPort == 20075)
            {
                // Same upgrade as for the RTP port: only an exact 20075 becomes 20076.
                Network.MinVideoRtcpPort = 20076;
            }

            Network.MaxVideoRtcpPort = _xmlSettings.GetSetting("network/max_rtcp_video_port", Network.MaxVideoRtcpPort);
            Network.LocalIpProbeAddress = _xmlSettings.GetSetting("network/local_ip_probe_address", Network.LocalIpProbeAddress);


            // Account fields fall back to literals. Display name, username, password and
            // authorization name fall back to empty strings, not to the null left by the
            // SipAccountSettings constructor.
            SipAccount.DisplayName = _xmlSettings.GetSetting("sip_account/display_name", "");
            SipAccount.Username = _xmlSettings.GetSetting("sip_account/username", "");
            SipAccount.Password = _xmlSettings.GetSetting("sip_account/password", "");
            // The stored password is encrypted text, so it is read first and then replaced by its
            // decrypted form, with an empty string passed as DecryptText's second argument.
            SipAccount.Password = _crypto.DecryptText(SipAccount.Password, "");
            // These server literals are the same strings the SipAccountSettings constructor sets.
            SipAccount.Domain = _xmlSettings.GetSetting("sip_account/domain", "getonsip.com");
            SipAccount.AuthorizationName = _xmlSettings.GetSetting("sip_account/authorization_name", "");
            SipAccount.SipServer = _xmlSettings.GetSetting("sip_account/sip_server", "getonsip.com");
            SipAccount.OutboundProxy = _xmlSettings.GetSetting("sip_account/outbound_proxy", "sip.onsip.com");


            SipClient.UseDevelopmentServer = Boolean.Parse(_xmlSettings.GetSetting("sip_client/use_development_server", SipClient.UseDevelopmentServer.ToString()));
            SipClient.LocalSipPort = _xmlSettings.GetSetting("sip_client/local_sip_port", SipClient.LocalSipPort);
            SipClient.RemoteSipPort = _xmlSettings.GetSetting("sip_client/remote_sip_port", SipClient.RemoteSipPort);
            // The two timeouts are plain integers. For files from versions 0 and 1, the block at
            // the end of Load may set SipSessionTimeout to 0.
            SipClient.SipSessionTimeout = _xmlSettings.GetSetting("sip_client/sip_session_timeout", SipClient.SipSessionTimeout);
            SipClient.RtpSessionTimeout = _xmlSettings.GetSetting("sip_client/rtp_session_timeout", SipClient.RtpSessionTimeout);
            SipClient.EnableDailyRestart = Boolean.Parse(_xmlSettings.GetSetting("sip_client/enable_daily_restart", SipClient.EnableDailyRestart.ToString()));
            SipClient.DailyRestartHour = _xmlSettings.GetSetting("sip_client/daily_restart_hour", SipClient.DailyRestartHour);
            SipClient.EnableLogBasedRestart = Boolean.Parse(_xmlSettings.GetSetting("sip_client/enable_log_based_restart", SipClient.EnableLogBasedRestart.ToString()));


            Video.CameraName = _xmlSettings.GetSetting("video/camera_name", "");
            // The resolution is stored by its SettingName and looked up in Video's resolution
            // list. An unknown name gives a new VGA resolution instead of an error.
            Video.Resolution = Video.GetResolutionBySettingName(_xmlSettings.GetSetting("video/resolution", Video.Resolution.SettingName));
            Video.Bitrate = _xmlSettings.GetSetting("video/bitrate", Video.Bitrate);
            Video.Framerate = _xmlSettings.GetSetting("video/framerate", Video.Framerate);
            Video.EnableH264Codec = Boolean.Parse(_xmlSettings.GetSetting("video/enable_h264_codec", Video.EnableH264Codec.ToString()));
            Video.EnableH263Codec = Boolean.Parse(_xmlSettings.GetSetting("video/enable_h263_codec", Video.EnableH263Codec.ToString()));
            Video.EnableH263_1998Codec = Boolean.Parse(_xmlSettings.GetSetting("video/enable_h263_1998_codec", Video.EnableH263_1998Codec.ToString()));
            Video.EnableVp8Codec = Boolean.Parse(_xmlSettings.GetSetting("video/enable_vp8_codec", Video.EnableVp8Codec.ToString()));
            Video.EnableI420Codec = Boolean.Parse(_xmlSettings.GetSetting("video/enable_i420_codec", Video.EnableI420Codec.ToString()));
            Video.LocalVideoTitle = _xmlSettings.GetSetting("video/local_title", Video.LocalVideoTitle);
            Video.RemoteVideoTitle = _xmlSettings.GetSetting("video/remote_title", Video.RemoteVideoTitle);
            // Layouts are stored by their display names, such as "Split Screen". A name that is
            // not in the dictionary maps to Hidden.
            Video.DefaultLocalStoredLayout = Video.StoredLayoutNameToStoredLayout(_xmlSettings.GetSetting("video/default_local_layout", Video.StoreLayoutToStoredLayoutName(Video.DefaultLocalStoredLayout)));
            Video.DefaultRemoteStoredLayout = Video.StoredLayoutNameToStoredLayout(_xmlSettings.GetSetting("video/default_remote_layout", Video.StoreLayoutToStoredLayoutName(Video.DefaultRemoteStoredLayout)));
            Video.CallLocalStoredLayout = Video.StoredLayoutNameToStoredLayout(_xmlSettings.GetSetting("video/call_local_layout", Video.StoreLayoutToStoredLayoutName(Video.CallLocalStoredLayout)));
            Video.CallRemoteStoredLayout = Video.StoredLayoutNameToStoredLayout(_xmlSettings.GetSetting("video/call_remote_layout", Video.StoreLayoutToStoredLayoutName(Video.CallRemoteStoredLayout)));



            SignalR.Enable = Boolean.Parse(_xmlSettings.GetSetting("signalr/enable", SignalR.Enable.ToString()));
            SignalR.Port = _xmlSettings.GetSetting("signalr/port", SignalR.Port);

            // Default version is 0
            if (Version == 0)
            {
                // Files without a version key have their mic level reset to 0, whatever was stored
                // under vocal_mic_level_db.
                Audio.MicLevel = 0;
            }
            if (Version <= 1)
            {
                // Versions 0 and 1 kept a separate on/off switch; when it was off the timeout is
                // set to 0 instead, and Save no longer writes that key.
                var enableSessionTimer = Boolean.Parse(_xmlSettings.GetSetting("sip_client/enable_session_timer", "true"));

                if (!enableSessionTimer)
                {
                    SipClient.SipSessionTimeout = 0;
                }
            }

            // Stamping the version here makes the upgrades above run only until a Save has
            // followed this Load. After that the file records 2, and later loads skip both blocks.
            Version = SETTINGS_VERSION;
        }

        /// <summary>
        /// Clears the store first, so the file ends up holding only the keys written below, and any
        /// other key in the old file is dropped. Each key string must match the one Load reads.
        /// </summary>
        public void Save()
        {
            _xmlSettings.Clear();

            // If Save runs before any Load, Version is still 0. The next Load then runs both
            // upgrade blocks, including the mic level reset.
            _xmlSettings.SetSetting("version", Version);


            _xmlSettings.SetSetting("audio/ring_tone_path", Audio.RingToneWavPath);
            _xmlSettings.SetSetting("audio/default_mode", Audio.ModeToString(Audio.DefaultAudioMode));
            _xmlSettings.SetSetting("audio/headset_mic_name", Audio.HeadsetMicName);
            _xmlSettings.SetSetting("audio/headset_speaker_name", Audio.HeadsetSpeakerName);
            _xmlSettings.SetSetting("audio/speakerphone_mic_name", Audio.SpeakerPhoneMicName);
            _xmlSettings.SetSetting("audio/speakerphone_speaker_name", Audio.SpeakerphoneSpeakerName);
            // Numbers are passed to SetSetting directly, while flags go through ToString, which
            // gives the "True" or "False" text that Load parses.
            _xmlSettings.SetSetting("audio/speaker_volume", Audio.SpeakerVolume);
            _xmlSettings.SetSetting("audio/vocal_mic_level_db", Audio.MicLevel);
            _xmlSettings.SetSetting("audio/enable_g711_ulaw_codec", Audio.EnableG711uLawCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_g711_alaw_codec", Audio.EnableG711aLawCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_g729_codec", Audio.EnableG729Codec.ToString());
            _xmlSettings.SetSetting("audio/enable_g722_codec", Audio.EnableG722Codec.ToString());
            _xmlSettings.SetSetting("audio/enable_g7221_codec", Audio.EnableG7221Codec.ToString());
            _xmlSettings.SetSetting("audio/enable_amr_codec", Audio.EnableAmrCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_amr_wb_codec", Audio.EnableAmrWbCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_speex_codec", Audio.EnableSpeexCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_speex_wb_codec", Audio.EnableSpeexWbCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_isac_wb_codec", Audio.EnableIsacWbCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_isac_swb_codec", Audio.EnableIsacSwbCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_ilbc_codec", Audio.EnableIlbcCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_gsm_codec", Audio.EnableGsmCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_dtmf_codec", Audio.EnableDtmfCodec.ToString());
            _xmlSettings.SetSetting("audio/enable_acoustic_echo_cancellation", Audio.EnableAcousticEchoCancellation.ToString());
            _xmlSettings.SetSetting("audio/enable_automatic_gain_control", Audio.EnableAutomaticGainControl.ToString());
            _xmlSettings.SetSetting("audio/enable_voice_activity_detection", Audio.EnableVoiceActivityDetection.ToString());
            _xmlSettings.SetSetting("audio/enable_comfort_noise_generator", Audio.EnableComfortNoiseGenerator.ToString());



            _xmlSettings.SetSetting("call/enable_auto_answer", Misc.EnableAutoAnswer.ToString());
            _xmlSettings.SetSetting("gui/target_display", Misc.TargetDisplay);



            _xmlSettings.SetSetting("sip_account/display_name", SipAccount.DisplayName);
            _xmlSettings.SetSetting("sip_account/username", SipAccount.Username);
            // The password is encrypted with EncryptText before it is written, the reverse of the
            // DecryptText step in Load.
            _xmlSettings.SetSetting("sip_account/password", _crypto.EncryptText(SipAccount.Password));
            _xmlSettings.SetSetting("sip_account/domain", SipAccount.Domain);
            _xmlSettings.SetSetting("sip_account/authorization_name", SipAccount.AuthorizationName);
            _xmlSettings.SetSetting("sip_account/sip_server", SipAccount.SipServer);
            _xmlSettings.SetSetting("sip_account/outbound_proxy", SipAccount.OutboundProxy);


            _xmlSettings.SetSetting("sip_client/use_development_server", SipClient.UseDevelopmentServer.ToString());
            _xmlSettings.SetSetting("sip_client/local_sip_port", SipClient.LocalSipPort);
            _xmlSettings.SetSetting("sip_client/remote_sip_port", SipClient.RemoteSipPort);
            _xmlSettings.SetSetting("sip_client/sip_session_timeout", SipClient.SipSessionTimeout);
            _xmlSettings.SetSetting("sip_client/rtp_session_timeout", SipClient.RtpSessionTimeout);
            _xmlSettings.SetSetting("sip_client/enable_daily_restart", SipClient.EnableDailyRestart.ToString());
            _xmlSettings.SetSetting("sip_client/daily_restart_hour", SipClient.DailyRestartHour);
            _xmlSettings.SetSetting("sip_client/enable_log_based_restart", SipClient.EnableLogBasedRestart.ToString());


            _xmlSettings.SetSetting("network/srtp_policy", Network.SrtpPolicyToString(Network.SrtpPolicy));
            _xmlSettings.SetSetting("network/min_rtp_audio_port", Network.MinAudioRtpPort);
            _xmlSettings.SetSetting("network/max_rtp_audio_port", Network.MaxAudioRtpPort);
            _xmlSettings.SetSetting("network/min_rtp_video_port", Network.MinVideoRtpPort);
            _xmlSettings.SetSetting("network/max_rtp_video_port", Network.MaxVideoRtpPort);
            _xmlSettings.SetSetting("network/min_rtcp_audio_port", Network.MinAudioRtcpPort);
            _xmlSettings.SetSetting("network/max_rtcp_audio_port", Network.MaxAudioRtcpPort);
            _xmlSettings.SetSetting("network/min_rtcp_video_port", Network.MinVideoRtcpPort);
            _xmlSettings.SetSetting("network/max_rtcp_video_port", Network.MaxVideoRtcpPort);
            _xmlSettings.SetSetting("network/local_ip_probe_address", Network.LocalIpProbeAddress);


            _xmlSettings.SetSetting("video/camera_name", Video.CameraName);
            // The resolution is written by SettingName, the same key GetResolutionBySettingName
            // matches when loading.
            _xmlSettings.SetSetting("video/resolution", Video.Resolution.SettingName);
            _xmlSettings.SetSetting("video/bitrate", Video.Bitrate);
            _xmlSettings.SetSetting("video/framerate", Video.Framerate);
            _xmlSettings.SetSetting("video/enable_h264_codec", Video.EnableH264Codec.ToString());
            _xmlSettings.SetSetting("video/enable_h263_codec", Video.EnableH263Codec.ToString());
            _xmlSettings.SetSetting("video/enable_h263_1998_codec", Video.EnableH263_1998Codec.ToString());
            _xmlSettings.SetSetting("video/enable_vp8_codec", Video.EnableVp8Codec.ToString());
            _xmlSettings.SetSetting("video/enable_i420_codec", Video.EnableI420Codec.ToString());
            _xmlSettings.SetSetting("video/local_title", Video.LocalVideoTitle);
            _xmlSettings.SetSetting("video/remote_title", Video.RemoteVideoTitle);
            // Layouts are written with the dictionary's display names. A value missing from the
            // dictionary is written as "Hidden".
            _xmlSettings.SetSetting("video/default_local_layout", Video.StoreLayoutToStoredLayoutName(Video.DefaultLocalStoredLayout));
            _xmlSettings.SetSetting("video/default_remote_layout", Video.StoreLayoutToStoredLayoutName(Video.DefaultRemoteStoredLayout));
            _xmlSettings.SetSetting("video/call_local_layout", Video.StoreLayoutToStoredLayoutName(Video.CallLocalStoredLayout));
            _xmlSettings.SetSetting("video/call_remote_layout", Video.StoreLayoutToStoredLayoutName(Video.CallRemoteStoredLayout));


            _xmlSettings.SetSetting("signalr/enable", SignalR.Enable.ToString());
            _xmlSettings.SetSetting("signalr/port", SignalR.Port);

            // Writes the rebuilt store to the file bound in the constructor.
            _xmlSettings.Save();
        }
        #endregion
    }
}
