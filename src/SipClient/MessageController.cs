/*
 * Builds outgoing text messages and parses incoming ones for paired SIP devices. Each Send method
 * creates a typed Message with a fresh id and a recipient address, adds named string parameters,
 * and hands it to the controller's SendTextMessage. Incoming text is parsed into a Message, and
 * the sender's IP is refreshed through the controller. Certain request types are acknowledged back
 * to the sender, and the type is then dispatched to a controller callback. The one piece of shared
 * state is the id counter, which every outgoing message draws from, acknowledgements included.
 */
using System;
using System.Linq;
using System.Windows;

namespace Telranor.SipClient
{
    internal class MessageController
    {
        #region Private member variables

        private Controller _controller;

        /// <summary>
        /// Id counter starting at 0; every outgoing message, acknowledgements included, consumes
        /// exactly one value.
        /// </summary>
        private int _msgId;

        #endregion

        #region Constructors

        public MessageController(Controller controller)
        {
            _controller = controller;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the current counter value as text, then advances it, so the first message gets
        /// "0", the next "1", and so on.
        /// </summary>
        private string GetNextMessageId()
        {
            string messageId = _msgId.ToString();
            _msgId++;

            return messageId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each optional field becomes a parameter only when non-empty; for example, with only
        /// CarepointName set, the message carries the single parameter CAREPOINT_NAME.
        /// </summary>
        public void SendSipAlert(string sipAddress, AlertDetails alertDetails)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.AlertNotification);
            message.RecipientSipAddress = sipAddress;

            if (!String.IsNullOrEmpty(alertDetails.CarepointName))
            {
                Parameter parameter = new Parameter("CAREPOINT_NAME", alertDetails.CarepointName);
                message.Parameters.Add(parameter);
            }
            if (!String.IsNullOrEmpty(alertDetails.ResourceTypeName))
            {
                Parameter parameter = new Parameter("RESOURCE_TYPE", alertDetails.ResourceTypeName);
                message.Parameters.Add(parameter);
            }
            if (!String.IsNullOrEmpty(alertDetails.ResourceName))
            {
                Parameter parameter = new Parameter("RESOURCE_NAME", alertDetails.ResourceName);
                message.Parameters.Add(parameter);
            }

            _controller.SendTextMessage(message);
        }

        public void SendRequestingTokenMessage(string sipAddress)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.RequestingToken);
            message.RecipientSipAddress = sipAddress;

            _controller.SendTextMessage(message);
        }

        /// <summary>
        /// STATUS is always sent; ANOTHER_DEVICE_NAME is added only when a name is present.
        /// </summary>
        public void SendTransmitStatusMessage(TransmitResponse transmitResponse)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.TransmitResponse);
            message.RecipientSipAddress = transmitResponse.DestinationSipAddress;
            Parameter parameter = new Parameter("STATUS", transmitResponse.StatusString);
            message.Parameters.Add(parameter);
            if (!String.IsNullOrEmpty(transmitResponse.AnotherDeviceInSessionName))
            {
                parameter = new Parameter("ANOTHER_DEVICE_NAME", transmitResponse.AnotherDeviceInSessionName);
                message.Parameters.Add(parameter);
            }

            _controller.SendTextMessage(message);
        }

        /// <summary>
        /// Same layout as the transmit status reply: STATUS always, ANOTHER_DEVICE_NAME only when
        /// non-empty.
        /// </summary>
        public void SendCallStatusMessage(CallStatusResponse callStatusResponse)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.CallStatusResponse);
            message.RecipientSipAddress = callStatusResponse.DestinationSipAddress;
            Parameter parameter = new Parameter("STATUS", callStatusResponse.StatusString);
            message.Parameters.Add(parameter);
            if (!String.IsNullOrEmpty(callStatusResponse.AnotherDeviceInSessionName))
            {
                parameter = new Parameter("ANOTHER_DEVICE_NAME", callStatusResponse.AnotherDeviceInSessionName);
                message.Parameters.Add(parameter);
            }

            _controller.SendTextMessage(message);
        }

        /// <summary>
        /// Carries only STATUS; unlike the transmit and call status replies, there is no device
        /// name parameter.
        /// </summary>
        public void SendConnectionStatusMessage(SipMessages.ConnectionStatusResponse connectionStatusReponse)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.ConnectionStatusResponse);
            message.RecipientSipAddress = connectionStatusReponse.DestinationSipAddress;
            Parameter parameter = new Parameter("STATUS", connectionStatusReponse.StatusString);
            message.Parameters.Add(parameter);
            
            _controller.SendTextMessage(message);
        }

        public void SendVersion(string recipientSipAddress, string version)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.SendingVersion);
            message.RecipientSipAddress = recipientSipAddress;
            Parameter parameter = new Parameter("VERSION", version);
            message.Parameters.Add(parameter);

            _controller.SendTextMessage(message);
        }

        /// <summary>
        /// REASON comes from ReasonToString and is always present; DETAILS is added only when
        /// non-empty.
        /// </summary>
        public void SendSipCallErrorMessage(SipCallErrorMessage sipCallErrorMessage)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.SipCallError);
            message.RecipientSipAddress = sipCallErrorMessage.DestinationSipAddress;
            Parameter parameter = new Parameter("REASON", sipCallErrorMessage.ReasonToString());
            message.Parameters.Add(parameter);
            if (!String.IsNullOrEmpty(sipCallErrorMessage.Details))
            {
                parameter = new Parameter("DETAILS", sipCallErrorMessage.Details);
                message.Parameters.Add(parameter);
            }

            _controller.SendTextMessage(message);
        }
        
        /// <summary>
        /// Sent with type SocketKeepAliveResponse and no parameters.
        /// </summary>
        public void SendKeepAlive(string recipientSipAddress)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.SocketKeepAliveResponse);
            message.RecipientSipAddress = recipientSipAddress;

            _controller.SendTextMessage(message);
        }

        public void SendAlertAnsweredMessage(AlertAnsweredMessage alertAnsweredMessage)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.AlertAnswered);
            message.RecipientSipAddress = alertAnsweredMessage.DestinationSipAddress;
            Parameter parameter = new Parameter("ANSWERING_DEVICE_NAME", alertAnsweredMessage.AnsweringDeviceName);
            message.Parameters.Add(parameter);

            _controller.SendTextMessage(message);
        }

        /// <summary>
        /// Parses raw text together with the sender address, then returns true only if the parsed
        /// type has a handler below.
        /// </summary>
        public bool HandleIncomingMessage(string text, string fromP2pSipAddress)
        {
            Message message = new Message(text, fromP2pSipAddress);
            
            return HandleIncomingMessage(message);
        }

        /// <summary>
        /// The IP update and the acknowledgement run before dispatch and for every parsed message,
        /// so even a type that ends in the default branch and returns false still refreshes the
        /// sender's IP.
        /// </summary>
        private bool HandleIncomingMessage(Message message)
        {
            _controller.UpdateDeviceIpBasedOnSipAddress(message.SenderSipAddress);
            SendAcknowledgingMessage(message);

            switch (message.Type)
            {
                // An acknowledgement from the peer produces a callback only when it acknowledges
                // an alert notification; other acknowledgements are dropped but still count as
                // handled.
                case Message.Types.Acknowledging:
                    if (message.IsAcknowledgingAlertNotification())
                    {
                        _controller.OnSipAlertAcknowledged(message.SenderSipAddress);
                    }
                    break;

                case Message.Types.RequestingSipCall:
                    _controller.CallPairedDevice(message.SenderSipAddress);
                    break;

                // Disable turns both alert kinds off, and enable below turns both on;
                // ConfigureAlerts gives finer control.
                case Message.Types.DisablePushNotifications:
                    _controller.ConfigureAlerts(message.SenderSipAddress, false, false);
                    break;

                case Message.Types.EnablePushNotifications:
                    _controller.ConfigureAlerts(message.SenderSipAddress, true, true);
                    break;

                case Message.Types.SendingToken:
                    _controller.UpdateToken(message.SenderSipAddress, message.Token);
                    break;

                case Message.Types.TransmitButtonPressed:
                    _controller.OnTransmitButtonPressed(message.SenderSipAddress, true);
                    break;

                case Message.Types.TransmitButtonReleased:
                    _controller.OnTransmitButtonPressed(message.SenderSipAddress, false);
                    break;

                case Message.Types.RequestingCallStatus:
                    _controller.OnRequestingCallStatus(message.SenderSipAddress);
                    break;

                case Message.Types.RequestingConnectionStatus:
                    _controller.OnRequestingConnectionStatus(message.SenderSipAddress);
                    break;

                case Message.Types.RequestingResourceHangup:
                    _controller.OnRequestingResourceHangup(message.SenderSipAddress);
                    break;

                case Message.Types.RequestingVersion:
                    _controller.OnRequestingVersion(message.SenderSipAddress);
                    break;

                case Message.Types.RequestingSipHangup:
                    _controller.OnRequestingSipHangup(message.SenderSipAddress);
                    break;

                case Message.Types.RequestingSocketKeepAlive:
                    _controller.OnRequestingSocketKeepAlive(message.SenderSipAddress);
                    break;

                // Each flag is tri-state: null when its parameter is absent, true when any
                // same-named parameter equals exactly "ON", otherwise false. For example,
                // APPLE=OFF with no SIP parameter gives (false, null).
                case Message.Types.ConfigureAlerts:
                    bool? appleAlertsEnabled = null;
                    if (message.Parameters.Any(p => p.Name == "APPLE"))
                    {
                        appleAlertsEnabled = message.Parameters.Any(p => p.Name == "APPLE" && p.Value == "ON");
                    }
                    bool? sipAlertsEnabled = null;
                    if (message.Parameters.Any(p => p.Name == "SIP"))
                    {
                        sipAlertsEnabled = message.Parameters.Any(p => p.Name == "SIP" && p.Value == "ON");
                    }
                    _controller.ConfigureAlerts(message.SenderSipAddress, appleAlertsEnabled, sipAlertsEnabled);
                    break;

                case Message.Types.RequestingAlertConfig:
                    _controller.OnRequestingAlertConfig(message.SenderSipAddress);
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only these five request types are acknowledged; every other incoming type returns here
        /// without a reply.
        /// </summary>
        private void SendAcknowledgingMessage(Message messageToAcknowledge)
        {
            if (messageToAcknowledge.Type != Message.Types.RequestingSipCall &&
                messageToAcknowledge.Type != Message.Types.DisablePushNotifications &&
                messageToAcknowledge.Type != Message.Types.EnablePushNotifications &&
                messageToAcknowledge.Type != Message.Types.RequestingResourceHangup &&
                messageToAcknowledge.Type != Message.Types.ConfigureAlerts)
            {
                return;
            }

            Message acknowledgingMessage = CreateAcknowledgingMessage(messageToAcknowledge);
            _controller.SendTextMessage(acknowledgingMessage);
        }

        private Message CreateAcknowledgingMessage(Message messageToAcknowledge)
        {
            // The acknowledgement goes back to the original sender and takes its own new id from
            // the counter.
            Message result = new Message(GetNextMessageId(), Message.Types.Acknowledging) { RecipientSipAddress = messageToAcknowledge.SenderSipAddress };

            // Echoes the acknowledged message's id and type name so the peer can match the reply
            // to its request.
            Parameter parameter = new Parameter("ACKNOWLEDGED_MSG_ID", messageToAcknowledge.Id);
            result.Parameters.Add(parameter);

            parameter = new Parameter("ACKNOWLEDGED_MSG_TYPE", Message.TypeToString(messageToAcknowledge.Type));
            result.Parameters.Add(parameter);

            return result;
        }

        /// <summary>
        /// Parses with an empty sender address, since only the body matters here. Returns the first
        /// CLIENT_SIP_ADDRESS value, or "" when the type is not RegisterSocketClient or no such
        /// parameter exists.
        /// </summary>
        public string GetSipAddressFromRegisterSocketClientMessage(SocketMessage socketMessage)
        {
            Message message = new Message(socketMessage.Text, "");
            if (message.Type == Message.Types.RegisterSocketClient)
            {
                foreach (Parameter parameter in message.Parameters)
                {
                    if (parameter.Name == "CLIENT_SIP_ADDRESS")
                    {
                        return parameter.Value;
                    }
                }
            }

            return "";
        }

        public void SendRegisterSocketClientResponse(string fromSipAddress)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.RegisterSocketClientResponse);
            message.RecipientSipAddress = fromSipAddress;

            _controller.SendTextMessage(message);
        }

        /// <summary>
        /// Writes APPLE and SIP as "ON"/"OFF", the same form the ConfigureAlerts branch above
        /// reads.
        /// </summary>
        public void SendAlertConfig(string recipientSipAddress, bool enableAppleAlerts, bool enableSipAlerts)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.ConfigureAlerts);
            message.RecipientSipAddress = recipientSipAddress;

            Parameter parameter = new Parameter("APPLE", enableAppleAlerts ? "ON" : "OFF");
            message.Parameters.Add(parameter);
            parameter = new Parameter("SIP", enableSipAlerts ? "ON" : "OFF");
            message.Parameters.Add(parameter);

            _controller.SendTextMessage(message);
        }

        public void RequestLogUpload(string recipientSipAddress)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.RequestingLogUpload);
            message.RecipientSipAddress = recipientSipAddress;

            _controller.SendTextMessage(message);
        }

        public void SendIdleNotice(string recipientSipAddress, int delayTime)
        {
            Message message = new Message(GetNextMessageId(), Message.Types.IdleNotice);
            message.RecipientSipAddress = recipientSipAddress;

            // The delay is sent as its decimal text, for example 30 becomes "30".
            Parameter parameter = new Parameter("DELAY_TIME", delayTime.ToString());
            message.Parameters.Add(parameter);

            _controller.SendTextMessage(message);
        }
        #endregion
    }
}
