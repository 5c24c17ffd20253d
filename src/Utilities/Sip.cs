/*
 * Builds peer-to-peer SIP addresses of the form sip:user@ip and splits them back into their
 * username and IP parts. The comparison methods reuse those splitters and compare the parts
 * without regard to case.
 */
using System;

namespace Telranor.Utilities
{
	public static class Sip
	{
		public static string UsernameAndIpAddressToP2pSipAddress(string username, string ipAddress)
		{
			if (String.IsNullOrEmpty(username)) username = "unknown";

			return "sip:" + username + "@" + ipAddress;
		}

		public static string P2pSipAddressToUsername(string p2pSipAddress)
		{
			if (p2pSipAddress == null) return null;

			var username = p2pSipAddress;
			var i = p2pSipAddress.IndexOf(':'); // strip off "sip:"
			var j = p2pSipAddress.LastIndexOf('@'); // strip off IP address

			if (j > 0) username = username.Substring(0, j);
			if (i > 0) username = username.Substring(i + 1);

			return username;
		}

		public static string P2pSipAddressToIpAddress(string p2pSipAddress)
		{
			var ipAddress = p2pSipAddress;
			var i = p2pSipAddress.LastIndexOf('@');

			// Takes the text after the last '@'. If there is no '@', or the '@' is the first
			// character, the whole string comes back unchanged.
			if (i > 0) ipAddress = p2pSipAddress.Substring(i + 1);

			return ipAddress;
		}

		public static bool AreSipUsernamesTheSame(string sipAddress1, string sipAddress2)
		{
			var username1 = P2pSipAddressToUsername(sipAddress1);
			var username2 = P2pSipAddressToUsername(sipAddress2);
			// String.Compare with ignoreCase true treats "Alice" and "alice" as equal, and two
			// nulls also compare as equal.
			return (String.Compare(username1, username2, true) == 0);
		}

		public static bool AreIpsTheSame(string sipAddress1, string sipAddress2)
		{
			var ip1 = P2pSipAddressToIpAddress(sipAddress1);
			var ip2 = P2pSipAddressToIpAddress(sipAddress2);
			return (String.Compare(ip1, ip2, true) == 0);
		}

		public static bool AreSipUsernamesAndIpsTheSame(string sipAddress1, string sipAddress2)
		{
			return (AreSipUsernamesTheSame(sipAddress1, sipAddress2) && AreIpsTheSame(sipAddress1, sipAddress2));
		}
	}
}
