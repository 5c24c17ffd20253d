/*
 * Two-valued connection state for SIP messages: Connected or Disconnected.
 */
namespace Telranor.SipClient.SipMessages
{
    public enum ConnectionStatus{ Connected, Disconnected }
}
