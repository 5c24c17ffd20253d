/*
 * Describes where a video view is placed, how large it is and its role in picture-in-picture,
 * using three nested enums. A new layout starts with an Undefined location, Hidden size and no PiP
 * role.
 */
namespace Telranor.eNet.eBridge
{
    public class VideoLayout
    {
        #region Properties
        public Locations Location { get; set; }
        public Sizes Size { get; set; }
        public PipModes PipMode { get; set; }
        #endregion

        #region Constructors and Destructor
        public VideoLayout()
        {
            Location = VideoLayout.Locations.Undefined;
            Size = VideoLayout.Sizes.Hidden;
            PipMode = PipModes.None;
        }
        #endregion

        #region Enums
        public enum Locations
        {
            Undefined,
            Local,
            Remote,
            Both
        }

        public enum PipModes
        {
            None,
            Parent,
            Child
        }

        /// <summary>
        /// Sizes reuses the names in VideoSettings.StoredLayout but adds Undefined at 0. Casting
        /// between the two enums therefore shifts every member by one.
        /// </summary>
        public enum Sizes
        {
            Undefined,
            Hidden,
            SplitScreen,
            Maximized,
            FullScreen,
            PipChild
        }
        #endregion
    }
}
