/*
 * The reply to a device's transmit press or release. It holds the outcome, the device it goes to
 * and, when another device holds the call, that device's name.
 */
namespace Telranor.SipClient
{
	public class TransmitResponse
	{
		/// <summary>
		/// The numeric values are fixed explicitly, so reordering the members does not change them.
		/// </summary>
		public enum Statuses
		{
			Undefined = 0,
			Transmitting = 1,
			NotTransmitting = 2,
			ErrorDeviceNotInSession = 3,
			ErrorAnotherDeviceInSession = 4
		}

		public Statuses Status { get; set; }
		public string DestinationSipAddress { get; set; }
		public string AnotherDeviceInSessionName { get; set; }

		public string StatusString { get { return StatusToString(Status); } }

		private string StatusToString(Statuses status)
		{
			switch (status)
			{
				case Statuses.Transmitting:
					return "TRANSMITTING";

				case Statuses.NotTransmitting:
					return "NOT_TRANSMITTING";

				case Statuses.ErrorDeviceNotInSession:
					return "ERROR_DEVICE_NOT_IN_SESSION";

				case Statuses.ErrorAnotherDeviceInSession:
					return "ERROR_ANOTHER_DEVICE_IN_SESSION";

				// Undefined and any unlisted value give UNDEFINED.
				case Statuses.Undefined:
				default:
					return "UNDEFINED";
			}
		}
	}
}
