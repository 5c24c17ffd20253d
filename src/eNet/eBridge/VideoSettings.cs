/*
 * Holds the video configuration: camera, resolution, bitrate, frame rate, codec flags, window
 * titles and four stored layouts, with defaults set in the constructor. It also keeps the list of
 * selectable resolutions and a table of layout display names. Its lookups turn names back into
 * values, and each one falls back to Hidden or a new VGA resolution instead of failing, which lets
 * Settings.Load accept any text found in the file.
 */
using System;
using System.Collections.Generic;
using PortSIP;

namespace Telranor.eNet.eBridge
{
    public class VideoSettings
    {
        #region Constants
        private const int DEFAULT_BITRATE = 2000;
        private const int DEFAULT_FRAMERATE = 30;

        private const string DEFAULT_LOCAL_VIDEO_TITLE = "Local Video";
        private const string DEFAULT_REMOTE_VIDEO_TITLE = "Remote Video";
        #endregion

        #region Properties
        public List<Device> Devices
        {
            get { return _devices; }
            set { _devices = value; }
        }
        /// <summary>
        /// Starts as an empty list, and nothing in this class adds to it.
        /// </summary>
        private List<Device> _devices = new List<Device>();

        public string CameraName { get; set; }

        public List<VideoResolution> Resolutions
        {
            get { return _resolutions; }
            set { _resolutions = value; }
        }
        /// <summary>
        /// Filled once in the constructor with one VideoResolution per Types value.
        /// </summary>
        private List<VideoResolution> _resolutions = new List<VideoResolution>();

        public VideoResolution Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }
        /// <summary>
        /// Not taken from _resolutions at construction. Holds whatever a caller or
        /// GetResolutionBySettingName assigns, which may be a list entry or a fresh VGA instance.
        /// </summary>
        private VideoResolution _resolution;

        public int Bitrate { get; set; }
        public int Framerate { get; set; }
        public bool EnableH264Codec { get; set; }
        public bool EnableH263Codec { get; set; }
        public bool EnableH263_1998Codec { get; set; }
        public bool EnableVp8Codec { get; set; }
        public bool EnableI420Codec { get; set; }
        public string LocalVideoTitle { get; set; }
        public string RemoteVideoTitle { get; set; }
        public bool DescrambleDazzleVideo { get; set; }

        public StoredLayout DefaultLocalStoredLayout { get; set; }
        public StoredLayout DefaultRemoteStoredLayout { get; set; }
        public StoredLayout CallLocalStoredLayout { get; set; }
        public StoredLayout CallRemoteStoredLayout { get; set; }
        public VideoLayout DefaultLocalVideoLayout { get; set; }
        public VideoLayout DefaultRemoteVideoLayout { get; set; }
        public VideoLayout CallLocalVideoLayout { get; set; }
        public VideoLayout CallRemoteVideoLayout { get; set; }
        /// <summary>
        /// Maps every StoredLayout member to the text stored in the settings file. The file keeps
        /// these strings, not the enum names, so renaming an enum member leaves saved files
        /// readable, while editing a string here does not.
        /// </summary>
        public Dictionary<StoredLayout, string> StoredLayoutNamesDictionary { get; set; }
        #endregion



        #region Constructors and Destructor
        public VideoSettings()
        {
            StoredLayoutNamesDictionary = new Dictionary<StoredLayout, string>();
            StoredLayoutNamesDictionary.Add(StoredLayout.Hidden, "Hidden");
            StoredLayoutNamesDictionary.Add(StoredLayout.SplitScreen, "Split Screen");
            StoredLayoutNamesDictionary.Add(StoredLayout.Maximized, "Maximized");
            StoredLayoutNamesDictionary.Add(StoredLayout.FullScreen, "Full Screen");
            StoredLayoutNamesDictionary.Add(StoredLayout.PipChild, "PiP");

            // Enum.GetValues returns the members in numeric order, so the list runs QCIF, QVGA,
            // CIF, VGA, SVGA, _720P, XVGA.
            var resolutionTypes = Enum.GetValues(typeof(VideoResolution.Types));

            foreach (VideoResolution.Types resolutionType in resolutionTypes)
            {
                _resolutions.Add(new VideoResolution(resolutionType));
            }

            // The default is a new VGA instance, not the VGA entry in _resolutions.
            // VideoResolution does not override Equals, so a reference comparison with the list
            // entries fails until Resolution is replaced by a list item.
            Resolution = new VideoResolution(VideoResolution.Types.VGA);
            Bitrate = DEFAULT_BITRATE;
            Framerate = DEFAULT_FRAMERATE;
            EnableH264Codec = true;
            EnableH263Codec = false;
            EnableH263_1998Codec = false;
            EnableVp8Codec = false;
            EnableI420Codec = false;
            LocalVideoTitle = DEFAULT_LOCAL_VIDEO_TITLE;
            RemoteVideoTitle = DEFAULT_REMOTE_VIDEO_TITLE;
            DescrambleDazzleVideo = false;
            DefaultLocalStoredLayout = StoredLayout.Maximized;
            DefaultRemoteStoredLayout = StoredLayout.Hidden;
            CallLocalStoredLayout = StoredLayout.SplitScreen;
            CallRemoteStoredLayout = StoredLayout.SplitScreen;
        }
        #endregion



        #region StoredLayoutNamesDictionary Methods
        public string StoreLayoutToStoredLayoutName(StoredLayout storedLayout)
        {
            var storedLayoutName = StoredLayoutNamesDictionary[StoredLayout.Hidden];
            // A value missing from the dictionary, such as an integer cast to StoredLayout, makes
            // the indexer throw. The exception is swallowed, so the "Hidden" name is returned
            // instead.
            try { storedLayoutName = StoredLayoutNamesDictionary[storedLayout]; } catch { }

            return storedLayoutName;
        }

        /// <summary>
        /// Linear search with exact, case-sensitive equality. For example, "Split Screen" returns
        /// SplitScreen, but "split screen" or "SplitScreen" returns Hidden.
        /// </summary>
        public StoredLayout StoredLayoutNameToStoredLayout(string storedLayoutName)
        {
            foreach (KeyValuePair<StoredLayout, string> pair in StoredLayoutNamesDictionary)
            {
                if (pair.Value == storedLayoutName) return pair.Key;
            }

            return StoredLayout.Hidden;
        }
        #endregion



        #region Video Settings Methods
        public VideoResolution GetResolutionByFriendlyName(string friendlyName)
        {
            // Exact match on the display label. A miss returns a new VGA object rather than the
            // list's VGA entry, so the result may not be a member of Resolutions.
            foreach (var resolution in _resolutions)
            {
                if (resolution.FriendlyName == friendlyName) return resolution;
            }

            return new VideoResolution(VideoResolution.Types.VGA);
        }

        public VideoResolution GetResolutionBySettingName(string settingName)
        {
            // Same search keyed on SettingName, for example "720p" returns the _720P entry. A miss
            // also returns a new VGA instance.
            foreach (var resolution in _resolutions)
            {
                if (resolution.SettingName == settingName) return resolution;
            }

            return new VideoResolution(VideoResolution.Types.VGA);
        }
        #endregion



        #region Video Enums
        /// <summary>
        /// Numbered 0 to 4 starting at Hidden. Settings stores these values by their dictionary
        /// display names, never by number.
        /// </summary>
        public enum StoredLayout
        {
            Hidden,
            SplitScreen,
            Maximized,
            FullScreen,
            PipChild
        }
        #endregion
    }
}
