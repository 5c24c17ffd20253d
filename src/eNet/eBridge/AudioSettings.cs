/*
 * Holds the audio configuration of the SIP client: the device lists filled by
 * VocalVoipSdk.LoadDevices, the chosen device names, levels, the WAV files WavePlayer plays for
 * call events, codec and audio-effect switches, and the speakerphone or headset mode with its
 * string form. The constructor sets a fixed set of defaults that later code may overwrite.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Telranor.Utilities;

namespace Telranor.eNet.eBridge
{
    public class AudioSettings
    {
        /// <summary>
        /// File names only; the constructor joins each one to the Sounds folder under the
        /// application data directory to form the four WAV paths.
        /// </summary>
        private const string DEFAULT_RING_TONE_WAV_FILE = "emergency_med_10.wav";
        private const string DEFAULT_RINGOUT_WAV_FILE = "ringout.wav";
        private const string DEFAULT_CONNECTED_WAV_FILE = "connected.wav";
        private const string DEFAULT_DISCONNECTED_WAV_FILE = "disconnected.wav";

        /// <summary>
        /// Text form of Mode used by ModeToString and StringToMode; the match is exact and
        /// case-sensitive.
        /// </summary>
        public const string SPEAKERPHONE_MODE_STRING = "speakerphone";
        private const string HEADSET_MODE_STRING = "headset";

        public const int DEFAULT_SPEAKER_VOLUME = 100;
        public const int DEFAULT_MIC_LEVEL = 90;

        public const int DEFAULT_VOCAL_MIC_LEVEL_DB = 0;

        /// <summary>
        /// VocalVoipSdk.LoadDevices clears and refills both lists, so their contents reflect only
        /// the most recent device scan.
        /// </summary>
        public List<Device> MicDevices { get; set; }
        public List<Device> SpeakerDevices { get; set; }

        public string RingToneWavPath    { get; set; }
        public string RingOutWavPath     { get; set; }
        public string ConnectedWavPath   { get; set; }
        public string DisconnectedWavPath { get; set; }

        public bool EnableXpCompatibilityAudioMode { get; set; }

        public Mode DefaultAudioMode { get; set; }

        /// <summary>
        /// VocalVoipSdk.SetAudioDevices passes only the speakerphone mic and speaker names to the
        /// SDK.
        /// </summary>
        public string HeadsetMicName                  { get; set; }
        public string HeadsetSpeakerName              { get; set; }
        public string SpeakerPhoneMicName             { get; set; }
        public string SpeakerphoneSpeakerName         { get; set; }

        /// <summary>
        /// Applied through SetMicLevel and SetSpeakerVolume during VocalVoipSdk initialization.
        /// </summary>
        public int SpeakerVolume      { get; set; }
        public int MicLevel           { get; set; }

        /// <summary>
        /// By default the constructor turns on G.711 u-law, G.711 a-law and G.729 and leaves the
        /// other codec flags off.
        /// </summary>
        public bool EnableG711uLawCodec      { get; set; }
        public bool EnableG711aLawCodec      { get; set; }
        public bool EnableG729Codec          { get; set; }
        public bool EnableG722Codec          { get; set; }
        public bool EnableG7221Codec         { get; set; }
        public bool EnableAmrCodec           { get; set; }
        public bool EnableAmrWbCodec         { get; set; }
        public bool EnableSpeexCodec         { get; set; }
        public bool EnableSpeexWbCodec       { get; set; }
        public bool EnableIsacWbCodec        { get; set; }
        public bool EnableIsacSwbCodec       { get; set; }
        public bool EnableGsmCodec           { get; set; }
        public bool EnableIlbcCodec          { get; set; }
        public bool EnableDtmfCodec          { get; set; }

        public bool EnableAcousticEchoCancellation { get; set; }
        public bool EnableAutomaticGainControl     { get; set; }
        public bool EnableVoiceActivityDetection   { get; set; }
        public bool EnableComfortNoiseGenerator    { get; set; }

        public AudioSettings()
        {
            MicDevices = new List<Device>();
            SpeakerDevices = new List<Device>();
            // The backslash-separated suffix is appended directly, so each WAV path becomes the
            // app data directory plus SIP Client\Sounds\ plus the file name.
            var soundDir = Paths.GetGdAppDataDirectory() + @"\SIP Client\Sounds\";
            RingToneWavPath = soundDir + DEFAULT_RING_TONE_WAV_FILE;
            RingOutWavPath = soundDir + DEFAULT_RINGOUT_WAV_FILE;
            ConnectedWavPath = soundDir + DEFAULT_CONNECTED_WAV_FILE;
            DisconnectedWavPath = soundDir + DEFAULT_DISCONNECTED_WAV_FILE;

            EnableXpCompatibilityAudioMode = false;

            DefaultAudioMode = Mode.Speakerphone;

            EnableG711uLawCodec = true;
            EnableG711aLawCodec = true;
            EnableG729Codec = true;
            EnableG722Codec = false;
            EnableG7221Codec = false;
            EnableAmrCodec = false;
            EnableAmrWbCodec = false;
            EnableSpeexCodec = false;
            EnableSpeexWbCodec = false;
            EnableIsacWbCodec = false;
            EnableIsacSwbCodec = false;
            EnableGsmCodec = false;
            EnableIlbcCodec = false;
            EnableDtmfCodec = false;

            EnableAcousticEchoCancellation = true;
            EnableAutomaticGainControl = false;
            EnableVoiceActivityDetection = false;
            EnableComfortNoiseGenerator = false;
        }

        /// <summary>
        /// Any value other than Speakerphone, including an undefined enum value, yields the headset
        /// string.
        /// </summary>
        public string ModeToString(Mode mode)
        {
            switch (mode)
            {
                case Mode.Speakerphone:
                    return SPEAKERPHONE_MODE_STRING;
                case Mode.Headset:
                    return HEADSET_MODE_STRING;
                default:
                    return HEADSET_MODE_STRING;
            }
        }

        /// <summary>
        /// Anything that is not an exact match, such as "Headset", "SPEAKERPHONE" or null, falls
        /// back to Speakerphone, so the two fallbacks differ: an undefined Mode becomes "headset"
        /// while an unknown string becomes Speakerphone.
        /// </summary>
        public Mode StringToMode(string modeString)
        {
            switch (modeString)
            {
                case SPEAKERPHONE_MODE_STRING:
                    return Mode.Speakerphone;
                case HEADSET_MODE_STRING:
                    return Mode.Headset;
            }
            return Mode.Speakerphone;
        }

        public enum Mode
        {
            Speakerphone,
            Headset
        }
    }
}
