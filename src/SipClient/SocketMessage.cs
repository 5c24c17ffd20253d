namespace Telranor.SipClient
{
	/// <summary>
	/// The text of a message that came in over a socket.
	/// </summary>
	public class SocketMessage
	{
		public string Text { get; set; }
	}
}
