/*
 * Round-trips PairedDeviceSettings through PairedDevices.xml and checks how files of versions 1
 * and 2 are read into the current fields. The tests write and read the real file under the
 * application data folder. The constructor deletes that file, so every test starts with no saved
 * devices.
 */
using System.IO;
using System.Linq;
using Telranor.Utilities;
using Xunit;

namespace Telranor.SipClient.Tests
{
    public class PairedDeviceSettingsTests
    {
        /// <summary>
        /// Must be the same file that Load and Save use, since the tests write it directly and read
        /// it back.
        /// </summary>
        private static readonly string PairedDevicesFilePath =
            Paths.GetGdAppDataDirectory() + "\\SIP Client\\Settings\\PairedDevices.xml";

        public PairedDeviceSettingsTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PairedDevicesFilePath));
            // The directory is created first because File.Delete throws when the directory is
            // missing. It does not throw when only the file is absent, so this also works on a
            // first run.
            File.Delete(PairedDevicesFilePath);
        }

        /// <summary>
        /// A fresh instance for each load, so nothing kept in memory can hide what was written to
        /// disk.
        /// </summary>
        private static PairedDeviceSettings LoadNew()
        {
            var pairedDeviceSettings = new PairedDeviceSettings();
            pairedDeviceSettings.Load();
            return pairedDeviceSettings;
        }

        /// <summary>
        /// Joins every persisted field into one string, so two lists can be compared element by
        /// element without PairedDevice defining equality.
        /// </summary>
        private static string Describe(PairedDevice d)
        {
            return string.Join("|", d.Username, d.DisplayName, d.IpAddress, d.Token, d.AreAppleAlertsEnabled,
                d.AreSipAlertsEnabled, d.IsEnabled, d.IdleTimeout, d.IdleRepeatTimeout);
        }

        [Fact]
        public void SavedDevicesLoadBackAsVersion3()
        {
            var pairedDeviceSettings = LoadNew();
            pairedDeviceSettings.PairedDeviceList.Add(new PairedDevice
            {
                Username = "bob", DisplayName = "Bob's phone", IpAddress = "10.1.1.5", Token = "t1",
                AreAppleAlertsEnabled = false, AreSipAlertsEnabled = true, IsEnabled = false,
                IdleTimeout = 300, IdleRepeatTimeout = 60
            });
            // This device has the opposite flag values from the first and a zero repeat timeout,
            // so a field dropped or defaulted on load shows up as a mismatch.
            pairedDeviceSettings.PairedDeviceList.Add(new PairedDevice
            {
                Username = "amy", DisplayName = "Amy", IpAddress = "10.1.1.6", Token = "t2",
                AreAppleAlertsEnabled = true, AreSipAlertsEnabled = false, IsEnabled = true,
                IdleTimeout = 120, IdleRepeatTimeout = 0
            });
            pairedDeviceSettings.Save();

            var loaded = LoadNew();

            // Saving is expected to write the current format, version 3.
            Assert.Contains("<version>3</version>", File.ReadAllText(PairedDevicesFilePath));
            Assert.Equal(pairedDeviceSettings.PairedDeviceList.Select(Describe), loaded.PairedDeviceList.Select(Describe));
        }

        [Fact]
        public void Version1DeviceTakesItsUsernameFromTheSipAddress()
        {
            // A version-1 file has sip_address and name instead of username and a display name.
            File.WriteAllText(PairedDevicesFilePath,
                "<paired_devices><version>1</version><list><paired_device>" +
                "<sip_address>bob@sip.example.org</sip_address><name>Bob</name>" +
                "</paired_device></list></paired_devices>");

            PairedDevice device = Assert.Single(LoadNew().PairedDeviceList);

            // The username is expected to be the part of the SIP address before '@'.
            Assert.Equal("bob", device.Username);
            Assert.Equal("Bob", device.DisplayName);
        }

        [Fact]
        public void Version2PushFlagBecomesTheAppleAlertFlagAndMissingIdleKeysKeepDefaults()
        {
            // A version-2 file has the single push_notification_enabled flag and no idle keys.
            File.WriteAllText(PairedDevicesFilePath,
                "<paired_devices><version>2</version><list><paired_device>" +
                "<username>bob</username><push_notification_enabled>False</push_notification_enabled>" +
                "</paired_device></list></paired_devices>");

            PairedDevice device = Assert.Single(LoadNew().PairedDeviceList);

            Assert.False(device.AreAppleAlertsEnabled);
            // The file has no SIP alert key, yet this flag is expected to be true.
            Assert.True(device.AreSipAlertsEnabled);
            // Compares with a fresh PairedDevice, so the test does not fix the default values
            // themselves.
            Assert.Equal(new PairedDevice().IdleTimeout, device.IdleTimeout);
            Assert.Equal(new PairedDevice().IdleRepeatTimeout, device.IdleRepeatTimeout);
        }
    }
}
