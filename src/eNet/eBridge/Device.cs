/*
 * Pairs an SDK device index with its name.
 */
namespace Telranor.eNet.eBridge
{
   public class Device
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
