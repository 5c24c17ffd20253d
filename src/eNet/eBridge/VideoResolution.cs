/*
 * Pairs each supported video resolution type with a display label, a short name used in the
 * settings file and the matching PortSIP SDK resolution value. The constructor fills all three
 * from a switch on the type, so the Type given at construction decides the whole object. The
 * properties have public setters, though, and can later be changed so that they no longer match
 * Type.
 */
using System;
using PortSIP;

namespace Telranor.eNet.eBridge
{
    public class VideoResolution
    {
        #region Properties
        public Types Type { get; set; }
        public string FriendlyName { get; set; }
        public string SettingName { get; set; }
        public VIDEO_RESOLUTION SdkType { get; set; }
        #endregion

        #region Constructors and Destructor
        public VideoResolution(Types type)
        {
            Type = type;

            // Every member of Types has a case. The default branch throws only for a value that
            // was cast from an integer outside the enum.
            switch (type)
            {
                case Types.QCIF:
                    FriendlyName = "QCIF (176 x 144)";
                    // SettingName is the text Settings writes and that
                    // VideoSettings.GetResolutionBySettingName matches exactly. Changing one of
                    // these strings makes choices saved earlier fall back to VGA.
                    SettingName = "qcif";
                    SdkType = VIDEO_RESOLUTION.VIDEO_QCIF;
                    break;
                     
                case Types.CIF:
                    FriendlyName = "CIF (352 x 288)";
                    SettingName = "cif";
                    SdkType = VIDEO_RESOLUTION.VIDEO_CIF;
                    break;

                case Types.VGA:
                    // FriendlyName is matched exactly by
                    // VideoSettings.GetResolutionByFriendlyName, so this label text is also a
                    // lookup key.
                    FriendlyName = "VGA (640 x 480), H.264 only";
                    SettingName = "vga";
                    SdkType = VIDEO_RESOLUTION.VIDEO_VGA;
                    break;

                case Types.SVGA:
                    FriendlyName = "SVGA (800 x 600), H.264 only";
                    SettingName = "svga";
                    SdkType = VIDEO_RESOLUTION.VIDEO_SVGA;
                    break;

                case Types.XVGA:
                    FriendlyName = "XVGA (1024 x 768), H.264 only";
                    SettingName = "xvga";
                    SdkType = VIDEO_RESOLUTION.VIDEO_XVGA;
                    break;

                case Types._720P:
                    FriendlyName = "720P (1280 x 720), H.264 only";
                    SettingName = "720p";
                    SdkType = VIDEO_RESOLUTION.VIDEO_720P;
                    break;

                case Types.QVGA:
                    FriendlyName = "QVGA (320 x 240), H.264 only";
                    SettingName = "qvga";
                    SdkType = VIDEO_RESOLUTION.VIDEO_QVGA;
                    break;

                default:
                    throw new Exception("The video resolution type requested is not implemented.");
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// Members are numbered 0 to 6 in declaration order, which fixes the order of
        /// VideoSettings.Resolutions; the switch above lists them in a different order.
        /// </summary>
        public enum Types
        {
            QCIF,
            QVGA,
            CIF,
            VGA,
            SVGA,
            _720P,
            XVGA
        }
        #endregion
    }
}
