namespace Telranor.SipClient
{
	/// <summary>
	/// One NAME=VALUE pair of a text message.
	/// </summary>
	public class Parameter
	{
		public Parameter(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; set; }
		public string Value { get; set; }
	}
}
