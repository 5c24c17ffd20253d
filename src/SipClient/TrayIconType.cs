/*
 * Names the tray icon states, from default and initializing through error and active call.
 */
namespace Telranor.SipClient
{
    public enum TrayIconType
    {
        Default,
        Initializing,
        Initialized,
        Error,
        CallActive
    }
}
