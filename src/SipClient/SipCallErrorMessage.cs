using System.Text.RegularExpressions;

namespace Telranor.SipClient
{
	/// <summary>
	/// Tells a device why a SIP call to it failed; ReasonToString gives the reason's name in
	/// capitals with its words split by "_".
	/// </summary>
	public class SipCallErrorMessage
	{
		public SipCallErrorReason Reason { get; set; }
		public string DestinationSipAddress { get; set; }
		public string Details { get; set; }

		public string ReasonToString()
		{
			return Regex.Replace(Reason.ToString(), "(?<!^)([A-Z])", "_$1").ToUpperInvariant();
		}
	}
}
