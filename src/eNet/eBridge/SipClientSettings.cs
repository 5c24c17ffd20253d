/*
 * Holds the SIP client settings with their defaults: ports 5070 on both ends, P2P mode on, restart
 * options and session timeouts.
 */
namespace Telranor.eNet.eBridge
{
    public class SipClientSettings
    {
        public int LocalSipPort         { get; set; } = 5070;
        public int RemoteSipPort        { get; set; } = 5070;
        public bool UseDevelopmentServer          { get; set; }
        public bool EnableP2pMode       { get; set; } = true;
        public bool EnableDailyRestart  { get; set; }
        public bool EnableLogBasedRestart { get; set; }
        public int DailyRestartHour     { get; set; } = 9;
        /// <summary>
        /// Both timeouts go to the SDK twice during setup, first in InitInfo and then through the
        /// SetSipSessionTimer and SetRtpSessionTimer calls.
        /// </summary>
        public int SipSessionTimeout    { get; set; } = 60;
        public int RtpSessionTimeout    { get; set; } = 10;
    }
}
