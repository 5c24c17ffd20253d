/*
 * Pairs a connection status with the destination SIP address and renders the status as text:
 * "CONNECTED" for Connected and "DISCONNECTED" for every other value.
 */
namespace Telranor.SipClient.SipMessages
{
    public class ConnectionStatusResponse
    {
        public ConnectionStatus Status { get; set; }
        public string DestinationSipAddress { get; set; }
        public string StatusString => StatusToString(Status);

        private string StatusToString(ConnectionStatus status)
        {
            switch (status)
            {
                case ConnectionStatus.Connected:
                    return "CONNECTED";
                default:
                    return "DISCONNECTED";

            }
        }
    }
}
