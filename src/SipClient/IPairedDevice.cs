/*
 * The idle timeouts and P2P SIP address read from a paired device.
 */
namespace Telranor.SipClient
{
    public interface IPairedDevice
    {
        int IdleTimeout { get; }
        int IdleRepeatTimeout { get; }
        string GetP2pSipAddress();
    }
}
