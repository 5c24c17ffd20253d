/*
 * Holds fixed folder names for the application, its settings, logs and sounds, plus a
 * decryption-failure marker string.
 */
namespace Telranor
{
    public static class Constants
    {
        public const string APPLICATION_DIRECTORY_NAME = "SIP Client";
        public const string SETTINGS_DIRECTORY_NAME = "Settings";
        public const string LOG_DIRECTORY_NAME = "Log";
        public const string SOUNDS_DIRECTORY_NAME = "Sounds";
        public const string DECRYPTION_ERROR = "decryption_failed!";
    }
}
