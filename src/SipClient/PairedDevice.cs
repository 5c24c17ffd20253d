using Telranor.Utilities;

namespace Telranor.SipClient
{
    /// <summary>
    /// A mobile device paired with this SIP client. Strings start empty and the alert and enabled
    /// flags start on, the same fallbacks PairedDeviceSettings.Load uses for missing keys; idle
    /// timeouts start at 0, which means no idle alert.
    /// </summary>
    public class PairedDevice : IPairedDevice
    {
        #region Properties

        public string Username { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public string IpAddress { get; set; } = "";
        public string Token { get; set; } = "";

        public bool AreAppleAlertsEnabled { get; set; } = true;
        public bool AreSipAlertsEnabled { get; set; } = true;
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// In seconds.
        /// </summary>
        public int IdleTimeout { get; set; }
        public int IdleRepeatTimeout { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The "sip:username@ip" form that VocalVoipSdk and the messages compare against.
        /// </summary>
        public string GetP2pSipAddress()
        {
            return Sip.UsernameAndIpAddressToP2pSipAddress(Username, IpAddress);
        }

        #endregion
    }
}
