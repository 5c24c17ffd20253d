/*
 * Names four wave kinds: ring out, ring in, disconnected and connected.
 */
namespace Telranor.eNet.eBridge
{
    public enum WaveType{ RingOut, RingIn, Disconnected, Connected}
}
