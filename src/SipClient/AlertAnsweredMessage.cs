/*
 * Holds a destination SIP address and answering device name, each defaulting to empty.
 */
namespace Telranor.SipClient
{
	public class AlertAnsweredMessage
	{
		public string DestinationSipAddress { get; set; } = "";
		public string AnsweringDeviceName { get; set; } = "";
	}
}
