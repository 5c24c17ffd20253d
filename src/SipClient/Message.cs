using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Telranor.SipClient
{
	/// <summary>
	/// A text command exchanged with a paired device: one NAME=VALUE pair a line, MSG_ID first,
	/// then MSG_TYPE, then the parameters in order. Repeated parameter names are kept.
	/// </summary>
	public class Message
	{
		public enum Types
		{
			Undefined = 0,
			AlertNotification,
			RequestingToken,
			SendingToken,
			TransmitResponse,
			CallStatusResponse,
			ConnectionStatusResponse,
			SendingVersion,
			SipCallError,
			SocketKeepAliveResponse,
			AlertAnswered,
			Acknowledging,
			RequestingSipCall,
			DisablePushNotifications,
			EnablePushNotifications,
			TransmitButtonPressed,
			TransmitButtonReleased,
			RequestingCallStatus,
			RequestingConnectionStatus,
			RequestingResourceHangup,
			RequestingVersion,
			RequestingSipHangup,
			RequestingSocketKeepAlive,
			ConfigureAlerts,
			RequestingAlertConfig,
			RegisterSocketClient,
			RegisterSocketClientResponse,
			RequestingLogUpload,
			IdleNotice
		}

		public string Id { get; set; } = "";
		public Types Type { get; set; }
		public List<Parameter> Parameters { get; } = new List<Parameter>();
		public string RecipientSipAddress { get; set; }
		public string SenderSipAddress { get; set; }

		/// <summary>
		/// The value of the TOKEN parameter, which SendingToken carries; null when there is none.
		/// </summary>
		public string Token { get { return Parameters.FirstOrDefault(p => p.Name == "TOKEN")?.Value; } }

		/// <summary>
		/// Makes an outgoing message.
		/// </summary>
		public Message(string id, Types type)
		{
			Id = id;
			Type = type;
		}

		/// <summary>
		/// Parses a message that came in. Each line is split at its first "="; lines without one
		/// are skipped. A missing or unknown MSG_TYPE gives Undefined.
		/// </summary>
		public Message(string text, string senderSipAddress)
		{
			SenderSipAddress = senderSipAddress;

			foreach (string line in text.Split('\n'))
			{
				int index = line.IndexOf('=');
				if (index < 0)
				{
					continue;
				}

				string name = line.Substring(0, index);
				string value = line.Substring(index + 1).TrimEnd('\r');
				if (name == "MSG_ID")
				{
					Id = value;
				}
				else if (name == "MSG_TYPE")
				{
					Type = Enum.GetValues(typeof(Types)).Cast<Types>().FirstOrDefault(t => TypeToString(t) == value);
				}
				else
				{
					Parameters.Add(new Parameter(name, value));
				}
			}
		}

		public string ConvertToText()
		{
			var lines = new List<string> { "MSG_ID=" + Id, "MSG_TYPE=" + TypeToString(Type) };
			lines.AddRange(Parameters.Select(p => p.Name + "=" + p.Value));

			return string.Join("\n", lines);
		}

		/// <summary>
		/// The type's name in capitals with its words split by "_", so AlertNotification is
		/// ALERT_NOTIFICATION.
		/// </summary>
		public static string TypeToString(Types type)
		{
			return Regex.Replace(type.ToString(), "(?<!^)([A-Z])", "_$1").ToUpperInvariant();
		}

		public bool IsAcknowledgingAlertNotification()
		{
			return Type == Types.Acknowledging &&
				Parameters.Any(p => p.Name == "ACKNOWLEDGED_MSG_TYPE" && p.Value == TypeToString(Types.AlertNotification));
		}
	}
}
