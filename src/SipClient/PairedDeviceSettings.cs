/*
 * Persists the paired device list to PairedDevices.xml in a "SIP Client\Settings" folder under the
 * app data directory, using XmlSettings. Load reads files written in layout versions 1, 2 or 3,
 * maps older keys onto the current fields and marks the result as version 3. Save clears the
 * stored content and rewrites every device under the current key names. A Save without a prior
 * Load therefore replaces the file with whatever is in PairedDeviceList.
 */
using Telranor.Utilities;
using System;
using System.IO;
using System.Collections.Generic;

namespace Telranor.SipClient
{
    class PairedDeviceSettings
    {
        #region Constants

        /// <summary>
        /// Current layout version; a file with no version entry is read as this version.
        /// </summary>
        private const int PAIRED_DEVICE_SETTINGS_VERSION = 3;
        private const string PAIRED_DEVICE_SETTINGS_FILE_NAME = "PairedDevices.xml";

        #endregion

        #region Properties

        public List<PairedDevice> PairedDeviceList
        {
            get { return _pairedDeviceList; }
            set { _pairedDeviceList = value; }
        }
        private List<PairedDevice> _pairedDeviceList = new List<PairedDevice>();

        public int Version { get; set; }

        #endregion

        #region Member Variables

        private XmlSettings _xmlSettings;

        #endregion



        #region Constructors

        public PairedDeviceSettings()
        {
            string directory = Paths.GetGdAppDataDirectory() + "\\SIP Client";
            directory = directory + "\\" + "Settings";
            // Creates the folder if needed; this does nothing when it already exists.
            Directory.CreateDirectory(directory);
            _xmlSettings = new XmlSettings(directory + "\\" + PAIRED_DEVICE_SETTINGS_FILE_NAME, "paired_devices");
        }

        #endregion


        #region Public Methods

        public void Load()
        {
            _xmlSettings.Load();
            Version = _xmlSettings.GetSetting("version", PAIRED_DEVICE_SETTINGS_VERSION);

            PairedDeviceList.Clear();
            int siblingCount = _xmlSettings.GetSiblingSettingCount("list/paired_device");
            for (int i = 0; i < siblingCount; i++)
            {
                PairedDevice pairedDevice = new PairedDevice();

                if (Version == 1)
                {
                    string sipAddress = _xmlSettings.GetSiblingSetting("list/paired_device/sip_address", i, "");
                    int index = sipAddress.LastIndexOf('@');
                    if (index > 0)
                    {
                        sipAddress = sipAddress.Substring(0, index);
                    }
                    pairedDevice.Username = sipAddress;

                    pairedDevice.DisplayName = _xmlSettings.GetSiblingSetting("list/paired_device/name", i, "");
                }
                else
                {
                    pairedDevice.Username = _xmlSettings.GetSiblingSetting("list/paired_device/username", i, "");
                    pairedDevice.DisplayName = _xmlSettings.GetSiblingSetting("list/paired_device/display_name", i, "");
                }

                // Version 2 had a single push_notification_enabled flag, which maps to Apple
                // alerts, while SIP alerts default to on.
                if (Version == 2)
                {
                    pairedDevice.AreAppleAlertsEnabled = bool.Parse(
                        _xmlSettings.GetSiblingSetting("list/paired_device/push_notification_enabled", i, "true"));
                    pairedDevice.AreSipAlertsEnabled = true;
                }

                pairedDevice.IpAddress = _xmlSettings.GetSiblingSetting("list/paired_device/ip_address", i, "");
                pairedDevice.Token = _xmlSettings.GetSiblingSetting("list/paired_device/token", i, "");
                // The default for a missing entry is the flag just read from a version 2 file, or
                // "true" for other versions. bool.Parse throws FormatException on any text other
                // than true or false, in any letter case.
                pairedDevice.AreAppleAlertsEnabled = bool.Parse(_xmlSettings.GetSiblingSetting(
                    "list/paired_device/apple_alerts_enabled", i, Version == 2 ? pairedDevice.AreAppleAlertsEnabled.ToString() : "true"));
                pairedDevice.AreSipAlertsEnabled = bool.Parse(_xmlSettings.GetSiblingSetting(
                    "list/paired_device/sip_alerts_enabled", i, "true"));
                pairedDevice.IsEnabled = bool.Parse(_xmlSettings.GetSiblingSetting(
                    "list/paired_device/enabled", i, "true"));
                // The defaults are the values a new PairedDevice starts with, so missing entries
                // keep those.
                pairedDevice.IdleTimeout = _xmlSettings.GetSiblingSetting(
                    "list/paired_device/idle_timeout", i, pairedDevice.IdleTimeout);
                pairedDevice.IdleRepeatTimeout = _xmlSettings.GetSiblingSetting(
                    "list/paired_device/idle_repeat_timeout", i, pairedDevice.IdleRepeatTimeout);

                PairedDeviceList.Add(pairedDevice);
            }

            // Marks the data as current, so the next Save writes version 3 with the new key names.
            Version = PAIRED_DEVICE_SETTINGS_VERSION;
        }

        public void Save()
        {
            // Clearing first removes every old entry, including version 1 and version 2 key names,
            // before the list is written back.
            _xmlSettings.Clear();
            _xmlSettings.SetSetting("version", Version);

            _xmlSettings.DeleteSiblingSettings("list/paired_device");
            int siblingIndex = 0;
            foreach (PairedDevice pairedDevice in PairedDeviceList)
            {
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "username", siblingIndex, pairedDevice.Username);
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "display_name", siblingIndex, pairedDevice.DisplayName);
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "ip_address", siblingIndex, pairedDevice.IpAddress);
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "token", siblingIndex, pairedDevice.Token);
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "apple_alerts_enabled", siblingIndex, pairedDevice.AreAppleAlertsEnabled.ToString());
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "sip_alerts_enabled", siblingIndex, pairedDevice.AreSipAlertsEnabled.ToString());
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "enabled", siblingIndex, pairedDevice.IsEnabled.ToString());
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "idle_timeout", siblingIndex, pairedDevice.IdleTimeout.ToString());
                _xmlSettings.SetSiblingSetting("list/paired_device",
                    "idle_repeat_timeout", siblingIndex, pairedDevice.IdleRepeatTimeout.ToString());

                // Each device gets the next sibling index, so the stored order matches the list
                // order.
                siblingIndex++;
            }

            _xmlSettings.Save();
        }

        #endregion
    }
}
