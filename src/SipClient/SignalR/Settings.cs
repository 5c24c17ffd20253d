/*
 * SignalR server options: enabled by default and listening on port 5072.
 */
namespace Telranor.SipClient.SignalR
{
    public class Settings
    {
        private const int DEFAULT_PORT = 5072;

        public bool Enable { get; set; } = true;
        public int Port { get; set; } = DEFAULT_PORT;
    }
}
