/*
 * Holds the state of the current call; both address strings start empty rather than null.
 */
namespace Telranor.eNet.eBridge
{
    public class CallInfo
    {
        public int       SessionId         { get; set; }
        public CallState CallState         { get; set; }
        public string    RemoteDisplayName { get; set; } = "";
        public string    RemoteSipAddress  { get; set; } = "";
    }
}
