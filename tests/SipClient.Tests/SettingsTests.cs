/*
 * Round-trips the settings file under the app data directory. Values saved by one Settings
 * instance must load into another, with the password kept out of the file's plain text, and files
 * with no or an older version number must be upgraded on load. The constructor deletes the file so
 * each test starts without one.
 */
using System.IO;
using Telranor.eNet.eBridge;
using Telranor.Utilities;
using Xunit;

namespace Telranor.SipClient.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The tests read and write this path directly, so it has to match where Settings keeps its
        /// file.
        /// </summary>
        private static readonly string SettingsFilePath =
            Paths.GetGdAppDataDirectory() + "\\SIP Client\\Settings\\SipClientSettings.xml";

        public SettingsTests()
        {
            // File.Delete throws when the directory is missing, so the directory is created first;
            // deleting a file that is absent is not an error.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));
            File.Delete(SettingsFilePath);
        }

        [Fact]
        public void SavedSettingsLoadBackWithThePasswordStoredEncrypted()
        {
            var settings = new Settings();
            settings.Load();
            settings.SipAccount.Username = "carepoint";
            settings.SipAccount.Password = "PlainSecret";
            settings.Audio.MicLevel = 7;
            settings.Audio.SpeakerPhoneMicName = "USB Mic";
            settings.Network.SrtpPolicy = NetworkSettings.SrtpPolicies.Forced;
            settings.SipClient.EnableDailyRestart = true;
            settings.SignalR.Port = 6000;
            settings.Save();

            var loaded = new Settings();
            loaded.Load();

            // The raw file text must not hold the password, yet the loaded value must equal it.
            Assert.DoesNotContain("PlainSecret", File.ReadAllText(SettingsFilePath));
            Assert.Equal("PlainSecret", loaded.SipAccount.Password);
            Assert.Equal("carepoint", loaded.SipAccount.Username);
            Assert.Equal(7, loaded.Audio.MicLevel);
            Assert.Equal("USB Mic", loaded.Audio.SpeakerPhoneMicName);
            Assert.Equal(NetworkSettings.SrtpPolicies.Forced, loaded.Network.SrtpPolicy);
            Assert.True(loaded.SipClient.EnableDailyRestart);
            Assert.Equal(6000, loaded.SignalR.Port);
        }

        [Fact]
        public void OlderFilesAreUpgraded()
        {
            // This file has no version element, and the assertions expect its mic level of 5 not
            // to reach MicLevel.
            File.WriteAllText(SettingsFilePath,
                "<settings><audio><vocal_mic_level_db>5</vocal_mic_level_db></audio></settings>");
            var version0 = new Settings();
            version0.Load();

            File.WriteAllText(SettingsFilePath,
                "<settings><version>1</version><audio><vocal_mic_level_db>5</vocal_mic_level_db></audio>" +
                "<sip_client><sip_session_timeout>90</sip_session_timeout>" +
                "<enable_session_timer>False</enable_session_timer></sip_client></settings>");
            var version1 = new Settings();
            version1.Load();

            Assert.Equal(0, version0.Audio.MicLevel);
            Assert.Equal(5, version1.Audio.MicLevel);
            // From version 1 the mic level carries over, while the stored timeout of 90 is
            // expected to read back as 0 and the version to become 2.
            Assert.Equal(0, version1.SipClient.SipSessionTimeout);
            Assert.Equal(2, version1.Version);
        }
    }
}
