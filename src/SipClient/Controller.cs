/*
 * Coordinates the main window, a VoIP SDK object and a message controller. It starts SDK
 * initialization, places and hangs up calls, and applies changed settings. It also receives the
 * SDK's callbacks and the SignalR service's events and forwards them to the window. Outgoing
 * protocol messages go through the message controller, and raw text goes out over SignalR or as
 * SDK out-of-session messages. Incoming text from either path goes to the message controller. The
 * server state and the call state are kept together to pick the tray icon. A pending device lets a
 * call that clashed with an existing one be redialed once the hang-up event arrives. Three
 * dispatcher timers handle the USB-change debounce, the dial timeout and the server reconnect
 * retry.
 */
using Telranor.eNet.eBridge;

using System;

namespace Telranor.SipClient
{
	using System.Diagnostics.Eventing.Reader;
	using System.Net.Http;
	using System.Windows;
	using System.Windows.Threading;
	using Telranor.eNet;
	using Telranor.SipClient.SignalR;
	using Telranor.SipClient.SipMessages;
	using Settings = Telranor.eNet.eBridge.Settings;

	public class Controller : ISdkController
	{
		/// <summary>
		/// Seconds an outgoing call may stay in the DialingOut state before the dialing timer hangs
		/// it up and reports DialTimeout.
		/// </summary>
		private const int DIALING_TIMEOUT_IN_SECONDS = 3;

		private MainWindow _mainWindow;

		private Settings _settings;

		private IVoipSdk _voipSdk;

		private MessageController _messageController;

		private DispatcherTimer _usbDevicesChangedTimer;

		private DispatcherTimer _dialingTimer;

		private DispatcherTimer _retryConnectingToSipServerTimer;

		/// <summary>
		/// Stays null when SignalR is disabled in settings. SendTextMessage checks this as well as
		/// the setting.
		/// </summary>
		public SignalrService _signalrService;

		/// <summary>
		/// Set by Call when the dial clashes with an existing call or dial. OnHungUpEvent redials
		/// it once the hang-up completes. Call clears it at the start of every attempt.
		/// </summary>
		private PairedDevice _pairedDeviceToDialAfterHangUp;

		/// <summary>
		/// Matters for the tray icon only while _serverStatus is Connected.
		/// </summary>
		private CallStatuses _callStatus;

		private ServerStatuses _serverStatus;

		private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

		private enum CallStatuses
		{
			Disconnected, 
			Connected
		}

		private enum ServerStatuses
		{
			Undefined, 
			Connecting, 
			ErrorConnecting, 
			Connected
		}

		/// <summary>
		/// Builds the SDK, the message controller and the timers, but does not initialize the SDK;
		/// Initialize does that. When SignalR is enabled, the service is started here on the
		/// configured port, after all handlers are attached, so its starting and started events
		/// reach this object.
		/// </summary>
		public Controller(MainWindow mainWindow, Settings settings)
		{
			_mainWindow = mainWindow;
			_settings = settings;
			_voipSdk = new VocalVoipSdk(_settings, this);

			_messageController = new MessageController(this);
			
			_usbDevicesChangedTimer = new DispatcherTimer();
			// Debounce window for USB device changes; see UsbDevicesChanged.
			_usbDevicesChangedTimer.Interval = TimeSpan.FromSeconds(1);
			_usbDevicesChangedTimer.Tick += _usbDevicesChangedTimer_Tick;

			_dialingTimer = new DispatcherTimer();
			_dialingTimer.Interval = TimeSpan.FromSeconds(DIALING_TIMEOUT_IN_SECONDS);
			_dialingTimer.Tick += _dialingTimer_Tick;

			_retryConnectingToSipServerTimer = new DispatcherTimer();
			// Started only when a SIP server connection fails, and stopped when a connection
			// succeeds.
			_retryConnectingToSipServerTimer.Interval = TimeSpan.FromSeconds(60);
			_retryConnectingToSipServerTimer.Tick += _retryConnectingToSipServerTimer_Tick;

			if (_settings.SignalR.Enable)
			{
				_signalrService = SignalrService.Instance;
				_signalrService.ReceivedMessage += SignalrServiceOnReceivedMessage;
				_signalrService.StartingSignalrServer += OnStartingSignalrServer;
				_signalrService.ErrorStartingSignalrServer += OnErrorStartingSignalrServer;
				_signalrService.StartedSignalrServer += OnStartedSignalrServer;

				_signalrService.DeviceConnected += OnSignalrDeviceConnected;
				_signalrService.DeviceDisconnected += OnSignalrDeviceDisconnected;
				_signalrService.DeviceReconnected += OnSignalrDeviceReconnected;

				_signalrService.ErrorSendingMessage += OnErrorSendingSignalrMessage;

				_signalrService.Start(_settings.SignalR.Port);
			}
		}

		/// <summary>
		/// Does nothing while no SIP username is configured, so the timer keeps ticking each minute
		/// until one exists. It stops itself before restarting, so a new failure can start it
		/// again.
		/// </summary>
		private void _retryConnectingToSipServerTimer_Tick(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(_settings.SipAccount.Username))
			{
				_retryConnectingToSipServerTimer.Stop();
				Uninitialize();
				Initialize();
			}
		}

		private void _dialingTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first, so each dial gets at most one timeout check.
			_dialingTimer.Stop();

			string destinationSipAddress;
			// The destination address is read before HangUp, so the error message can name the
			// dialed party.
			var callInfo = _voipSdk.GetCallInfo();
			destinationSipAddress = callInfo.RemoteSipAddress;

			// If the call was answered or ended during the wait, the state is no longer DialingOut
			// and nothing happens.
			if (callInfo.CallState == CallState.DialingOut)
			{
				_mainWindow.AddStatusMessage("Destination didn't pick up in " + DIALING_TIMEOUT_IN_SECONDS.ToString() + " seconds, hanging up.");
				HangUp();

				var sipCallErrorMessage = new SipCallErrorMessage();
				sipCallErrorMessage.Reason = SipCallErrorReason.DialTimeout;
				sipCallErrorMessage.DestinationSipAddress = destinationSipAddress;
				sipCallErrorMessage.Details = "Error: Destination didn't pick up within " + DIALING_TIMEOUT_IN_SECONDS.ToString() + " seconds";
				_messageController.SendSipCallErrorMessage(sipCallErrorMessage);
			}
		}

		/// <summary>
		/// Returns before initialization completes. The outcome arrives later through
		/// OnSdkInitializedEvent, OnInitializedAccountEvent and OnConnectedToSipServerEvent, which
		/// update the tray icon set to Connecting here.
		/// </summary>
		public void Initialize()
		{
			_mainWindow.AddStatusMessage("Initializing Vocal SDK");

			UpdateTrayIcon(ServerStatuses.Connecting);

			_voipSdk.BeginInitializing();
		}

		public void Uninitialize()
		{
			_mainWindow.AddStatusMessage("Uninitializing Vocal SDK");
			// Any active call is hung up before the SDK is torn down.
			HangUp();
			_voipSdk.Uninitialize();
		}

		/// <summary>
		/// A null device is ignored. Dial results that report a clash with an existing call or dial
		/// lead to a hang-up and a redial. Other failures are reported as a SipCallErrorMessage to
		/// the device's P2P SIP address.
		/// </summary>
		public void Call(PairedDevice pairedDevice)
		{
			if (pairedDevice == null)
			{
				return;
			}

			// Clears any earlier pending redial, so only the device of the latest request can be
			// redialed.
			_pairedDeviceToDialAfterHangUp = null;

            var dialResult = _voipSdk.Dial(pairedDevice);
			if (dialResult != DialResult.Success)
			{
                switch (dialResult)
				{
					case DialResult.OnCallWithTheSameUsernameButDifferentIp:
					case DialResult.DialingTheSameUsernameButDifferentIp:
					case DialResult.AlreadyOnCallWithSpecifiedDestination:
					case DialResult.AlreadyDialingSpecifiedDestination:
						// For example, AlreadyDialingSpecifiedDestination stores the device and
						// hangs up. OnHungUpEvent then calls Call with that device, which clears
						// the field and dials again.
						_mainWindow.AddStatusMessage($"We are {dialResult}.  Will hang and try redialing.");
						_pairedDeviceToDialAfterHangUp = pairedDevice;
						HangUp();
						return;

					default:
						SipCallErrorMessage sipCallErrorMessage = new SipCallErrorMessage();
						sipCallErrorMessage.DestinationSipAddress = pairedDevice.GetP2pSipAddress();
						// CallFailed is the reason for every failure here except
						// AnotherCallInProgress, which gets its own reason below.
						sipCallErrorMessage.Reason = SipCallErrorReason.CallFailed;

                        switch (dialResult)
                        {
		                    case DialResult.AnotherCallInProgress:
		                        sipCallErrorMessage.Reason = SipCallErrorReason.AnotherCallInProgress;
                                sipCallErrorMessage.Details = "Error: Another session in progress with [" + _voipSdk.GetCallInfo().RemoteDisplayName + "]";
                                break;
		                    case DialResult.AccountNotLoggedIntoSipServer:
		                        sipCallErrorMessage.Details = "Error: SIP Client not logged into SIP Server";
                                break;
                            case DialResult.ErrorDialing:
                                sipCallErrorMessage.Details = "Error: SIP dial error";
                                break;
                            case DialResult.NoDestinationAddressSpecified:
                                sipCallErrorMessage.Details = "Error: No SIP destination address specified";
                                break;
                            case DialResult.SdkCoreNotInitialized:
                                sipCallErrorMessage.Details = "Error: SDK Core not initialized";
                                break;
                            case DialResult.UndefinedError:
                                sipCallErrorMessage.Details = "Error: SIP Error";
                                break;
                            default:
                                // Results without a prepared text use the enum member's name as
                                // the details.
                                sipCallErrorMessage.Details = dialResult.ToString();
                                break;
                        }

						_messageController.SendSipCallErrorMessage(sipCallErrorMessage);
						break;
				}
			}
		}

		public void HangUp()
		{
			_voipSdk.HangUp();
		}

		/// <summary>
		/// SIP account or port changes need a full SDK restart. Otherwise device, mic level,
		/// speaker volume, codec, effect and SRTP changes are each applied independently.
		/// </summary>
		public void ApplySettingsWithoutRestart(ChangedSettings changedSettings)
		{
			if (changedSettings.SipAccount || changedSettings.Ports)
			{
				Uninitialize();
				Initialize();
			}
			else
			{
				if (changedSettings.AudioDevice)
				{
					_voipSdk.SetAudioDevices();
				}
				if (changedSettings.MicLevel)
				{
					_voipSdk.SetMicLevel(_settings.Audio.MicLevel);
				}
				if (changedSettings.SpeakerVolume)
				{
					_voipSdk.SetSpeakerVolume(_settings.Audio.SpeakerVolume);
				}

				if (changedSettings.AudioCodec)
				{
					_voipSdk.SetAudioCodecs();
				}

				if (changedSettings.AudioEffect)
				{
					_voipSdk.SetAudioEffects();
				}

				if (changedSettings.SrtpPolicy)
				{
					_voipSdk.SetSrtpPolicy();
				}
			}
		}

		public void UsbDevicesChanged()
		{
			// Restarting the timer on every change means a burst of changes leads to a single
			// device reload, one second after the last change.
			_usbDevicesChangedTimer.Stop();
			_usbDevicesChangedTimer.Start();
		}

		private void _usbDevicesChangedTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first, so each debounce period loads the devices only once.
			_usbDevicesChangedTimer.Stop();
			_voipSdk.BeginLoadingDevices();
		}

		#region Send SIP messages

		public void SendSipAlert(string sipAddress, AlertDetails alertDetails)
		{
			_messageController.SendSipAlert(sipAddress, alertDetails);
		}

		public void SendRequestingTokenMessage(string sipAddress)
		{
			_messageController.SendRequestingTokenMessage(sipAddress);
		}

		public void SendTransmitStatusMessage(TransmitResponse transmitResponse)
		{
			_messageController.SendTransmitStatusMessage(transmitResponse);
		}

		public void SendCallStatusMessage(CallStatusResponse callStatusResponse)
		{
			_messageController.SendCallStatusMessage(callStatusResponse);
		}

		public void SendConnectionStatusMessage(ConnectionStatusResponse connectionStatusReponse)
		{
			_messageController.SendConnectionStatusMessage(connectionStatusReponse);
		}

		public void SendVersion(string recipientSipAddress, string version)
		{
			_messageController.SendVersion(recipientSipAddress, version);
		}

		public void SendSipCallErrorMessage(SipCallErrorMessage message)
		{
			_messageController.SendSipCallErrorMessage(message);
		}

		public void SendKeepAlive(string recipientSipAddress)
		{
			_messageController.SendKeepAlive(recipientSipAddress);
		}


		public void SendTextMessage(Message message)
		{
			// Converts the message to its text form and sends it to the message's own recipient.
			SendTextMessage(message.ConvertToText(), message.RecipientSipAddress);
		}

        public void SendTextMessage(string message, string sipAddress)
        {
            var displayText = $"Sending: {message}; to: {sipAddress}, ";
            // The status line is added whichever transport is used.
            _mainWindow.AddStatusMessage(displayText);


			// SignalR is used only when it is enabled in settings and the service exists.
			// Otherwise the text goes out as an SDK out-of-session SIP message.
			if (_settings.SignalR.Enable && _signalrService != null)
			    _signalrService.SendMessage(sipAddress, message);
			else
            _voipSdk.SendOutOfSessionMessage(message, sipAddress);
        }

        

		public void SendAlertAnsweredMessage(AlertAnsweredMessage message)
		{
			_messageController.SendAlertAnsweredMessage(message);
		}

		public void SendAlertConfig(string recipientSipAddress, bool enableAppleAlerts, bool enableSipAlerts)
		{
			_messageController.SendAlertConfig(recipientSipAddress, enableAppleAlerts, enableSipAlerts);
		}

		public void RequestLogUpload(string recipientSipAddress)
		{
			_messageController.RequestLogUpload(recipientSipAddress);
		}

		public void SendIdleNotice(string recipientSipAddress, int delayTime)
		{
			_messageController.SendIdleNotice(recipientSipAddress, delayTime);
		}

		#endregion

		#region Received SIP messages

		public void OnSipAlertAcknowledged(string sipAddress)
		{
			_mainWindow.OnSipAlertAcknowledged(sipAddress);
		}

		public void CallPairedDevice(string sipAddress)
		{
			_mainWindow.CallPairedDevice(sipAddress);
		}

		public void ConfigureAlerts(string sipAddress, bool? enableAppleAlerts, bool? enableSipAlerts)
		{
			_mainWindow.ConfigureAlerts(sipAddress, enableAppleAlerts, enableSipAlerts);
		}

		/// <summary>
		/// Returns the main window's result unchanged.
		/// </summary>
		public bool UpdateToken(string sipAddress, string token)
		{
			return _mainWindow.UpdateToken(sipAddress, token);
		}

		public void OnTransmitButtonPressed(string senderSipAddress, bool pressed)
		{
			_mainWindow.OnTransmitButtonPressed(senderSipAddress, pressed);
		}

		public void OnRequestingCallStatus(string senderSipAddress)
		{
			_mainWindow.OnRequestingCallStatus(senderSipAddress);
		}

		public void OnRequestingConnectionStatus(string senderSipAddress)
		{
			_mainWindow.OnRequestingConnectionStatus(senderSipAddress);
		}

		public void OnRequestingResourceHangup(string senderSipAddress)
		{
			_mainWindow.OnRequestingResourceHangup(senderSipAddress);
		}

		public void OnRequestingVersion(string senderSipAddress)
		{
			_mainWindow.OnRequestingVersion(senderSipAddress);
		}

		public void OnRequestingSipHangup(string senderSipAddress)
		{
			_mainWindow.OnRequestingSipHangup(senderSipAddress);
		}

		public void OnRequestingSocketKeepAlive(string senderSipAddress)
		{
			_mainWindow.OnRequestingSocketKeepAlive(senderSipAddress);
		}

		public void OnRequestingAlertConfig(string senderSipAddress)
		{
			_mainWindow.OnRequestingAlertConfig(senderSipAddress);
		}

		#endregion

		public void OnSdkInitializedEvent(bool success)
		{
			// Only a failure changes the icon. On success the icon stays at Connecting until the
			// account or server-connection event decides it.
			if (!success)
			{
				UpdateTrayIcon(ServerStatuses.ErrorConnecting);
			}

			_mainWindow.AddStatusMessage("OnSdkInitializedEvent: " + success.ToString());
		}

		public void OnInitializedAccountEvent(bool success)
		{
			// In P2P mode, account initialization decides the icon. Otherwise the icon waits for
			// OnConnectedToSipServerEvent.
			if (_settings.SipClient.EnableP2pMode)
			{
				if (success)
				{
					UpdateTrayIcon(ServerStatuses.Connected);
				}
				else
				{
					UpdateTrayIcon(ServerStatuses.ErrorConnecting);
				}
			}

			_mainWindow.AddStatusMessage("OnInitializedAccountEvent: " + success.ToString());
		}

		public void OnConnectedToSipServerEvent(bool success)
		{
			// Success stops the retry timer. Failure starts it, so Initialize runs again every 60
			// seconds until a connection succeeds or the timer is stopped.
			if (success)
			{
				UpdateTrayIcon(ServerStatuses.Connected);
				_mainWindow.PostMessageToCarepoint(MainWindow.CarepointCommand.ConnectedToSipServer);
				_retryConnectingToSipServerTimer.Stop();
			}
			else
			{
				UpdateTrayIcon(ServerStatuses.ErrorConnecting);
				_mainWindow.ShowBalloonTip(MainWindow.BalloonTipType.CannotConnectToSipServer);
				_mainWindow.PostMessageToCarepoint(MainWindow.CarepointCommand.CannotConnectToSipServer);
				_retryConnectingToSipServerTimer.Start();
			}

			_mainWindow.AddStatusMessage("OnLoggedIntoSipServerEvent: " + success.ToString());
		}

		/// <summary>
		/// Records the call state, then redraws the icon using the server state already stored.
		/// </summary>
		private void UpdateTrayIcon(CallStatuses callStatus)
		{
			_callStatus = callStatus;
			UpdateTrayIcon(_serverStatus);
		}

		/// <summary>
		/// Stores the server state and derives the icon from both states. For example, Connected
		/// with a connected call gives CallActive, while Connecting with a connected call still
		/// gives Initializing.
		/// </summary>
		private void UpdateTrayIcon(ServerStatuses newStatus)
		{
			_serverStatus = newStatus;
			var trayIconType = TrayIconType.Default;
			switch (_serverStatus)
			{
				case ServerStatuses.Connecting:
					trayIconType = TrayIconType.Initializing;
					break;
				case ServerStatuses.Connected:
						trayIconType = TrayIconType.Initialized;
					if(_callStatus == CallStatuses.Connected)
						trayIconType = TrayIconType.CallActive;
					break;
				case ServerStatuses.ErrorConnecting:
					trayIconType = TrayIconType.Error;
					break;
				case ServerStatuses.Undefined:
				default:
					trayIconType = TrayIconType.Default;
					break;
			}

			_mainWindow.SetTrayIcon(trayIconType);
		}

		public void OnDevicesLoadedEvent()
		{
			_mainWindow.AddStatusMessage("OnDevicesLoadedEvent");
			_mainWindow.PopulateAudioDevices();
		}

		public void OnAudioModeChangedEvent(AudioSettings.Mode mode)
		{
			_mainWindow.AddStatusMessage("OnAudioModeChangedEvent: " + mode.ToString());
		}

		public void OnMicLevelChangedEvent(int level)
		{
			_mainWindow.AddStatusMessage("OnMicLevelChangedEvent: " + level.ToString());
		}

		public void OnSpeakerVolumeChangedEvent(int volume)
		{
			_mainWindow.AddStatusMessage("OnSpeakerVolumeChangedEvent: " + volume.ToString());
		}

		public void OnMicMuteEvent(bool muted)
		{
			_mainWindow.AddStatusMessage("OnMicMuteEvent: " + muted.ToString());
		}

		public void OnSpeakerMuteEvent(bool muted)
		{
			_mainWindow.AddStatusMessage("OnSpeakerMuteEvent: " + muted.ToString());
		}

		public void OnDialingEvent(string remoteSipAddress)
		{
			// Starts the dial timeout. It is stopped by OnOutgoingCallAnsweredEvent, by
			// OnOutgoingCallFailedEvent, or by its own tick.
			_dialingTimer.Start();
			_mainWindow.AddStatusMessage("OnDialingEvent: " + remoteSipAddress);
		}

		public void OnCallAnsweredEvent(string remoteSipAddress, bool answered)
		{ 
			_mainWindow.AddStatusMessage("OnCallAnsweredEvent: remoteSipAddress: " + remoteSipAddress + "; answered: " + answered.ToString());

			// Unlike OnOutgoingCallAnsweredEvent, this only notifies the window. It does not stop
			// the dialing timer or set the call state to Connected.
			if (answered)
			{
				_mainWindow.OnCallConnectedEvent(remoteSipAddress);
			}
		}

		public void OnHoldChangedEvent(bool isOnLocalHold, bool isOnRemoteHold)
		{
			_mainWindow.AddStatusMessage("OnHoldChangedEvent: isOnLocalHold = " + isOnLocalHold.ToString() + ", isOnRemoteHold = " + isOnRemoteHold.ToString());
		}

		public void OnHungUpEvent(string remoteSipAddress)
		{
			_mainWindow.AddStatusMessage("OnHungUpEvent(" + remoteSipAddress + ")");
			_mainWindow.OnCallDisconnectedEvent(remoteSipAddress);

			// Marks the call as disconnected. The icon falls back to Initialized if the server is
			// connected.
			UpdateTrayIcon(CallStatuses.Disconnected);

			// Redials the device saved by Call after a clash. Call clears the field before
			// dialing.
			if (_pairedDeviceToDialAfterHangUp != null)
			{
				Call(_pairedDeviceToDialAfterHangUp);
			}
		}

		public void OnIncomingCallEvent(Contact contact)
		{
			_mainWindow.AddStatusMessage("OnIncomingCallEvent from " + contact.SipAddress);

			// always accept calls automatically
			_voipSdk.Answer();
		}

		public void OnOutgoingCallAnsweredEvent(string remoteSipAddress)
		{
			// Stopping the timer here keeps the timeout from hanging up an answered call.
			_dialingTimer.Stop();
			_mainWindow.AddStatusMessage("OnOutgoingCallAnsweredEvent(" + remoteSipAddress + ")");
			_mainWindow.OnCallConnectedEvent(remoteSipAddress);

			// The icon shows CallActive only while the server state is Connected.
			UpdateTrayIcon(CallStatuses.Connected);
		}

		public void OnOutgoingCallFailedEvent(SipCallErrorReason reason)
		{
			_mainWindow.AddStatusMessage($"OnOutgoingCallFailedEvent({reason})");
			_dialingTimer.Stop();

			// The destination comes from the SDK's current call info. The details are left empty
			// and only the reason is passed on.
			var callInfo = _voipSdk.GetCallInfo();

			var sipCallErrorMessage = new SipCallErrorMessage();
			sipCallErrorMessage.DestinationSipAddress = callInfo.RemoteSipAddress;
			sipCallErrorMessage.Reason = reason;
			sipCallErrorMessage.Details = "";

			_messageController.SendSipCallErrorMessage(sipCallErrorMessage);
		}

		public void ReceivedSipMessage(string text, string fromP2pSipAddress)
		{
			_mainWindow.AddStatusMessage("Received: '" + text + "' from " + fromP2pSipAddress);
			// Text from the SDK takes the same handling path as SignalR messages.
			_messageController.HandleIncomingMessage(text, fromP2pSipAddress);
		}

		public void OnAddStatusEvent(Status.Ids statusId)
		{
			_mainWindow.AddStatusMessage(statusId.ToString());
		}

		public void OnAddStatusEvent(Status.Ids statusId, string statusText)
		{
			_mainWindow.AddStatusMessage(statusId.ToString() + ": " + statusText);
		}

		public IntPtr GetVideoWindowHandle(VideoLayout.Locations location)
		{
			_mainWindow.AddStatusMessage("GetVideoWindowHandle: " + location.ToString());
			// Logs the request and returns IntPtr.Zero, so no window handle is supplied for video.
			return IntPtr.Zero;
		}

		public void UpdateDeviceIpBasedOnSipAddress(string sipAddress)
		{
			_mainWindow.UpdateDeviceIpBasedOnSipAddress(sipAddress);
		}

		#region Log-triggered restart

		public void OnReceivedLogMessage(string logMessage)
		{
			// Ignored unless log-based restart is enabled in settings.
			if (!_settings.SipClient.EnableLogBasedRestart)
				return;

			// Matching is a case-sensitive substring search on the SDK's log text. Any other
			// message is ignored.
			if (logMessage.Contains("unable to create space for new call"))
			{
				_logger.Error("Restaring SIP client, due to Vocal log message: " + logMessage);
				_mainWindow.RestartViaBatchFile();
			}

		}

		#endregion

		#region signalr server controlling

		private void OnStartingSignalrServer(string serverUri)
		{
			_mainWindow.AddStatusMessage("Starting SignalR server at " + serverUri + "...");
			UpdateTrayIcon(ServerStatuses.Connecting);
		}

		private void OnErrorStartingSignalrServer(Exception exception)
		{
			// Logged with NLog's Off level, and the carepoint is told it cannot connect to the SIP
			// server, the same command used when a SIP connection fails.
			_mainWindow.AddStatusMessage("Error starting SignalR server: " + exception.Message + "!", NLog.LogLevel.Off);
			UpdateTrayIcon(ServerStatuses.ErrorConnecting);
			_mainWindow.ShowBalloonTip(MainWindow.BalloonTipType.CannotStartSignalrServer);
			_mainWindow.PostMessageToCarepoint(MainWindow.CarepointCommand.CannotConnectToSipServer);
		}

		private void OnStartedSignalrServer()
		{
			_mainWindow.AddStatusMessage("Started SignalR server");
			// A started SignalR server sets the same Connected state and carepoint command as a
			// successful SIP server connection.
			UpdateTrayIcon(ServerStatuses.Connected);
			_mainWindow.PostMessageToCarepoint(MainWindow.CarepointCommand.ConnectedToSipServer);
		}
		#endregion

		#region signalr events

		private void SignalrServiceOnReceivedMessage(string fromSipAddress, string message)
		{
			_mainWindow.AddStatusMessage("Received SignalR message: '" + message + "' from " + fromSipAddress);
			// Passed to the same incoming-message handler as SIP text, with the sender's SIP
			// address.
			_messageController.HandleIncomingMessage(message, fromSipAddress);
		}

		private void OnSignalrDeviceConnected(string sipUsername, string connectionId)
		{
			_mainWindow.AddStatusMessage($"SignalR client connected: {sipUsername} - {connectionId}");
			_mainWindow.OnSignalrDeviceConnected(sipUsername, connectionId);
		}

		private void OnSignalrDeviceDisconnected(string sipUsername, string connectionId)
		{
			_mainWindow.AddStatusMessage($"SignalR client disconnected: {sipUsername} - {connectionId}");
			_mainWindow.OnSignalrDeviceDisconnected(sipUsername, connectionId);
		}

		private void OnSignalrDeviceReconnected(string sipUsername, string connectionId)
		{
			_mainWindow.AddStatusMessage($"SignalR client reconnected: {sipUsername} - {connectionId}");
			_mainWindow.OnSignalrDeviceReconnected(sipUsername, connectionId);
		}

		private void OnErrorSendingSignalrMessage(string error)
		{
			// Shown at Error level; no retry is made here.
			_mainWindow.AddStatusMessage(error, NLog.LogLevel.Error);
		}


		#endregion
	}
}
