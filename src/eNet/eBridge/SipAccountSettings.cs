/*
 * Holds the SIP account fields as plain strings. The constructor sets only the server-related
 * ones, so display name, username, password and authorization name stay null until assigned.
 */
namespace Telranor.eNet.eBridge
{
    public class SipAccountSettings
    {
        public string AuthorizationName { get; set; }
        public string DisplayName { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
        public string SipServer { get; set; }
        public string OutboundProxy { get; set; }
        public string Username { get; set; }

        public SipAccountSettings()
        {
            Domain = "getonsip.com";
            SipServer = "getonsip.com";
            OutboundProxy = "sip.onsip.com";
        }
    }
}
