/*
 * Holds the descriptive names carried by an alert, and turns a ResourceType value into the text
 * shown for it.
 */
namespace Telranor.SipClient
{
	public class AlertDetails
	{
		public enum ResourceType
		{
			Undefined = -1, 
			RadioOrPhone, 
			Email, 
			Fax, 
			RosettaDs, 
			Telemetry,
			UserActivated
		}

		public string CarepointName { get; set; }
		public string ResourceTypeName { get; set; }
		public string ResourceName { get; set; }

		/// <summary>
		/// UserActivated, Undefined and any value outside the enum all come back as an empty
		/// string. The other members return a fixed label, for example RosettaDs gives
		/// "Rosetta-DS".
		/// </summary>
		public string ResourceTypeToString(ResourceType resourceType)
		{
			switch (resourceType)
			{
				case ResourceType.RadioOrPhone:
					return "Radio/Phone";

				case ResourceType.Email:
					return "Email";

				case ResourceType.Fax:
					return "Fax";

				case ResourceType.RosettaDs:
					return "Rosetta-DS";

				case ResourceType.Telemetry:
					return "Telemetry";

				case ResourceType.UserActivated:
					return "";

				default:
					return "";
			}
		}
	}
}
