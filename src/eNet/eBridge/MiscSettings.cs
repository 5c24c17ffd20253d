/*
 * Holds auto-answer and target display settings; auto-answer starts off and the display starts at
 * "Default".
 */
namespace Telranor.eNet.eBridge
{
    public class MiscSettings
    {
        public const string DEFAULT_TARGET_DISPLAY_NAME = "Default";

        public bool EnableAutoAnswer { get; set; }

        public string TargetDisplay { get; set; }

        public MiscSettings()
        {
            TargetDisplay = DEFAULT_TARGET_DISPLAY_NAME;
            EnableAutoAnswer = false;
        }
    }
}
