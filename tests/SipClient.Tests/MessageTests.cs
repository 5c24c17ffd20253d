/*
 * Pins down the line-based NAME=VALUE text form of Message in both directions: parsing device text
 * together with the sender's SIP address, producing text with ConvertToText, mapping unknown or
 * missing types to Undefined, and recognising acknowledgements of alerts.
 */
using System.Linq;
using Xunit;

namespace Telranor.SipClient.Tests
{
    public class MessageTests
    {
        [Fact]
        public void DeviceTextParsesIntoIdTypeSenderParametersAndToken()
        {
            // CRLF endings and a blank line are accepted. NOTE=a=b is expected to split at the
            // first '=' only, so the value keeps its own '='. MSG_ID and MSG_TYPE are not counted
            // among the parameters.
            var call = new Message("MSG_ID=7\r\nMSG_TYPE=REQUESTING_SIP_CALL\r\n\r\nNOTE=a=b\r\n", "sip:bob@10.1.1.5");

            Assert.Equal("7", call.Id);
            Assert.Equal(Message.Types.RequestingSipCall, call.Type);
            Assert.Equal("sip:bob@10.1.1.5", call.SenderSipAddress);
            Assert.Equal("NOTE", Assert.Single(call.Parameters).Name);
            Assert.Equal("a=b", call.Parameters[0].Value);

            // LF-only endings parse too, and the TOKEN line fills Token.
            var token = new Message("MSG_ID=8\nMSG_TYPE=SENDING_TOKEN\nTOKEN=abc123", "sip:bob@10.1.1.5");

            Assert.Equal(Message.Types.SendingToken, token.Type);
            Assert.Equal("abc123", token.Token);
        }

        [Fact]
        public void OutgoingMessageComesBackFromItsTextWithParametersInOrder()
        {
            var message = new Message("12", Message.Types.SocketKeepAliveResponse);
            message.Parameters.Add(new Parameter("APPLE", "ON"));
            message.Parameters.Add(new Parameter("SIP", "OFF"));
            // APPLE appears twice to show that a repeated name is kept as a separate parameter in
            // its place, not merged.
            message.Parameters.Add(new Parameter("APPLE", "OFF"));

            string text = message.ConvertToText();
            var parsed = new Message(text, "");

            // The output joins lines with a bare LF, has no trailing newline and writes the type
            // in upper snake case.
            Assert.Equal("MSG_ID=12\nMSG_TYPE=SOCKET_KEEP_ALIVE_RESPONSE\nAPPLE=ON\nSIP=OFF\nAPPLE=OFF", text);
            Assert.Equal("12", parsed.Id);
            Assert.Equal(Message.Types.SocketKeepAliveResponse, parsed.Type);
            Assert.Equal(new[] { "APPLE=ON", "SIP=OFF", "APPLE=OFF" }, parsed.Parameters.Select(p => p.Name + "=" + p.Value));
        }

        [Fact]
        public void UnknownOrMissingTypeIsUndefined()
        {
            Assert.Equal(Message.Types.Undefined, new Message("MSG_ID=1\nMSG_TYPE=REQUESTING_PIZZA", "").Type);
            // Both an unrecognised type name and a missing MSG_TYPE line are expected to give
            // Undefined rather than an exception.
            Assert.Equal(Message.Types.Undefined, new Message("MSG_ID=1", "").Type);
        }

        [Fact]
        public void OnlyAnAcknowledgementOfAnAlertIsAcknowledgingAnAlertNotification()
        {
            var ofAlert = new Message("MSG_ID=3\nMSG_TYPE=ACKNOWLEDGING\nACKNOWLEDGED_MSG_ID=1\nACKNOWLEDGED_MSG_TYPE=ALERT_NOTIFICATION", "");
            var ofToken = new Message("MSG_ID=4\nMSG_TYPE=ACKNOWLEDGING\nACKNOWLEDGED_MSG_TYPE=REQUESTING_TOKEN", "");
            var alert = new Message("MSG_ID=5\nMSG_TYPE=ALERT_NOTIFICATION\nACKNOWLEDGED_MSG_TYPE=ALERT_NOTIFICATION", "");

            Assert.True(ofAlert.IsAcknowledgingAlertNotification());
            Assert.False(ofToken.IsAcknowledgingAlertNotification());
            // A message carrying ACKNOWLEDGED_MSG_TYPE=ALERT_NOTIFICATION is still false unless
            // its own MSG_TYPE is ACKNOWLEDGING.
            Assert.False(alert.IsAcknowledgingAlertNotification());
        }
    }
}
