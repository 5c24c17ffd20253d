/*
 * Turns what the controller and connected devices report into state kept on the UI thread, and
 * answers each device command through the controller or a message posted to the Carepoint console.
 * Devices are found by SIP username through FindPairedDevice. Changes to them go through
 * SavePairedDevices, which writes the settings and refreshes the list view. _sipAddressInSession
 * is set and cleared by the call events and read by the transmit and call-status replies.
 * _trayIconType, written by SetTrayIcon, decides the connection-status reply. Most handlers queue
 * their work with InvokeOnUiThread, though the connection-status, hangup, version and keep-alive
 * replies run on the caller's thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using NLog;
using Telranor.eNet.eBridge;
using Telranor.SipClient.Idle;
using Telranor.SipClient.Restart;
using Telranor.SipClient.SipMessages;
using Telranor.Utilities;

namespace Telranor.SipClient
{
    /// <summary>
    /// The tray program's window. It owns the settings, the paired devices, the tray icon and the
    /// Controller, answers the commands that devices send, and shows the status lines. It is made
    /// hidden at start; the tray icon shows it through the password window. Members called from
    /// engine, SignalR and timer threads do their work on the UI thread.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Enums

        /// <summary>
        /// Posted to the Carepoint console as the wParam of the registered Windows message.
        /// </summary>
        public enum CarepointCommand
        {
            /// <summary>
            /// The order of these values fixes the wParam number the console receives:
            /// ConnectedToSipServer is 0 and TransmitButtonReleased is 4, so reordering or
            /// inserting values changes the meaning of posted messages.
            /// </summary>
            ConnectedToSipServer,
            CannotConnectToSipServer,
            ResourceHangup,
            TransmitButtonPressed,
            TransmitButtonReleased
        }

        /// <summary>
        /// ShowBalloonTip gives CannotStartSignalrServer its own text; any other value shows the
        /// SIP server text.
        /// </summary>
        public enum BalloonTipType
        {
            CannotConnectToSipServer,
            CannotStartSignalrServer
        }

        #endregion

        #region Constants

        /// <summary>
        /// The Carepoint console registers the same name to receive the commands.
        /// </summary>
        private const string CAREPOINT_MESSAGE_NAME = "Telranor.SipClient.CarepointCommand";
        /// <summary>
        /// RestartViaBatchFile looks for this file in the application's base directory.
        /// </summary>
        private const string RESTART_BATCH_FILE_NAME = "RestartSipClient.bat";
        private const string TRAY_ICON_TEXT = "SIP Client";
        private const int BALLOON_TIP_TIMEOUT_IN_MILLISECONDS = 5000;
        /// <summary>
        /// The Windows message sent when devices are added to or removed from the system; WndProc
        /// passes it on to the controller.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;
        /// <summary>
        /// A PostMessage to this handle goes to every top-level window, so the console needs no
        /// window handle to receive the command.
        /// </summary>
        private static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);

        #endregion

        #region Member Variables

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly Settings _settings;
        private readonly PairedDeviceSettings _pairedDeviceSettings;
        private readonly PasswordWindow _passwordWindow;
        private readonly System.Windows.Forms.NotifyIcon _notifyIcon;
        /// <summary>
        /// Told when devices connect or disconnect and when Carepoint goes on or off a call; the
        /// constructor forwards its DeviceIsIdle event to the controller.
        /// </summary>
        private readonly IdleService _idleService;
        private readonly Controller _controller;

        /// <summary>
        /// The last type given to SetTrayIcon; it tells whether the client is connected.
        /// </summary>
        private TrayIconType _trayIconType;

        /// <summary>
        /// The P2P SIP address of the device in a call with Carepoint; null when there is none.
        /// </summary>
        private string _sipAddressInSession;

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: the controls exist only after InitializeComponent, the list view
        /// binds to the paired devices only after they are loaded, and the tray icon has its icon
        /// and text before it is made visible.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            _settings = new Settings();
            _settings.Load();
            _pairedDeviceSettings = new PairedDeviceSettings();
            _pairedDeviceSettings.Load();
            // The list view shows the settings' own list, so adding or removing a device there
            // changes what the view shows once SavePairedDevices refreshes it.
            _pairedDevicesListView.ItemsSource = _pairedDeviceSettings.PairedDeviceList;

            _passwordWindow = new PasswordWindow(this);
            _notifyIcon = new System.Windows.Forms.NotifyIcon();
            // Activate brings the password window forward when a double-click comes while it is
            // already open.
            _notifyIcon.DoubleClick += (sender, e) =>
            {
                _passwordWindow.Show();
                _passwordWindow.Activate();
            };
            SetTrayIcon(TrayIconType.Default);
            _notifyIcon.Visible = true;

            _idleService = new IdleService(new Idle.Timer());
            // The handler reads _controller only when the event is raised, which is why it can be
            // attached before the controller is created below.
            _idleService.DeviceIsIdle += device => _controller.SendIdleNotice(device.GetP2pSipAddress(), device.IdleTimeout);

            _controller = new Controller(this, _settings);
            _controller.Initialize();

            if (_settings.SipClient.EnableDailyRestart)
            {
                var dailyRestartTimer = new DispatcherTimer();
                // The first Tick comes after the seconds GetSecondsTillNextRestart returns for now
                // and DailyRestartHour. That Tick shuts the program down, and the batch file
                // starts it again with a new timer. A running DispatcherTimer is held by its
                // Dispatcher, so the local variable is enough to keep it alive.
                dailyRestartTimer.Interval = TimeSpan.FromSeconds(
                    Scheduler.GetSecondsTillNextRestart(DateTime.Now, _settings.SipClient.DailyRestartHour));
                dailyRestartTimer.Tick += (sender, e) => RestartViaBatchFile();
                dailyRestartTimer.Start();
            }

            // The window's handle receives WM_DEVICECHANGE whether or not it is ever shown.
            HwndSource.FromHwnd(new WindowInteropHelper(this).EnsureHandle()).AddHook(WndProc);
        }

        #endregion

        #region Carepoint, tray icon and status

        /// <summary>
        /// RegisterWindowMessage returns the same message number to every process that registers
        /// the same name, which is how the console recognises it. PostMessage queues the message
        /// and does not wait, and its result is not checked.
        /// </summary>
        public void PostMessageToCarepoint(CarepointCommand carepointCommand)
        {
            PostMessage(HWND_BROADCAST, RegisterWindowMessage(CAREPOINT_MESSAGE_NAME), new IntPtr((int)carepointCommand), IntPtr.Zero);
        }

        public void ShowBalloonTip(BalloonTipType balloonTipType)
        {
            string text = balloonTipType == BalloonTipType.CannotStartSignalrServer
                ? "Cannot start the SignalR server."
                : "Cannot connect to the SIP server.";

            InvokeOnUiThread(() => _notifyIcon.ShowBalloonTip(
                BALLOON_TIP_TIMEOUT_IN_MILLISECONDS, TRAY_ICON_TEXT, text, System.Windows.Forms.ToolTipIcon.Error));
        }

        /// <summary>
        /// The field changes at once on the caller's thread, so OnRequestingConnectionStatus sees
        /// the new state even before the queued icon change has run on the UI thread.
        /// </summary>
        public void SetTrayIcon(TrayIconType trayIconType)
        {
            _trayIconType = trayIconType;

            InvokeOnUiThread(() =>
            {
                switch (trayIconType)
                {
                    case TrayIconType.Initializing:
                        _notifyIcon.Icon = System.Drawing.SystemIcons.Question;
                        _notifyIcon.Text = TRAY_ICON_TEXT + ": connecting";
                        break;

                    case TrayIconType.Initialized:
                        _notifyIcon.Icon = System.Drawing.SystemIcons.Information;
                        _notifyIcon.Text = TRAY_ICON_TEXT + ": connected";
                        break;

                    case TrayIconType.Error:
                        _notifyIcon.Icon = System.Drawing.SystemIcons.Error;
                        _notifyIcon.Text = TRAY_ICON_TEXT + ": error";
                        break;

                    case TrayIconType.CallActive:
                        _notifyIcon.Icon = System.Drawing.SystemIcons.Shield;
                        _notifyIcon.Text = TRAY_ICON_TEXT + ": call active";
                        break;

                    // Default and any value not named above both give the plain application icon
                    // and text.
                    case TrayIconType.Default:
                    default:
                        _notifyIcon.Icon = System.Drawing.SystemIcons.Application;
                        _notifyIcon.Text = TRAY_ICON_TEXT;
                        break;
                }
            });
        }

        public void AddStatusMessage(string text)
        {
            AddStatusMessage(text, LogLevel.Info);
        }

        /// <summary>
        /// LogLevel.Off only shows the line, for errors already logged where they happened.
        /// </summary>
        public void AddStatusMessage(string text, LogLevel logLevel)
        {
            if (logLevel != LogLevel.Off)
            {
                _logger.Log(logLevel, text);
            }

            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + text;
            InvokeOnUiThread(() => _statusListBox.Items.Add(line));
        }

        #endregion

        #region Audio devices

        /// <summary>
        /// Selects the speakerphone device names, the ones VocalVoipSdk applies.
        /// </summary>
        public void PopulateAudioDevices()
        {
            // Setting ItemsSource and SelectedItem here raises SelectionChanged. The handlers
            // ignore it because the selected name is null or equals the stored name, so filling
            // the lists neither saves the settings nor reapplies the devices.
            InvokeOnUiThread(() =>
            {
                _micComboBox.ItemsSource = _settings.Audio.MicDevices.Select(d => d.Name).ToList();
                _micComboBox.SelectedItem = _settings.Audio.SpeakerPhoneMicName;
                _speakerComboBox.ItemsSource = _settings.Audio.SpeakerDevices.Select(d => d.Name).ToList();
                _speakerComboBox.SelectedItem = _settings.Audio.SpeakerphoneSpeakerName;
            });
        }

        private void _micComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var name = _micComboBox.SelectedItem as string;
            // A null selection, such as while the items are being replaced, or an unchanged name
            // does nothing.
            if (name != null && name != _settings.Audio.SpeakerPhoneMicName)
            {
                _settings.Audio.SpeakerPhoneMicName = name;
                ApplyAudioDeviceChange();
            }
        }

        private void _speakerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var name = _speakerComboBox.SelectedItem as string;
            if (name != null && name != _settings.Audio.SpeakerphoneSpeakerName)
            {
                _settings.Audio.SpeakerphoneSpeakerName = name;
                ApplyAudioDeviceChange();
            }
        }

        /// <summary>
        /// Saving first means the stored settings already hold the new name when the controller
        /// applies the audio-device change without a restart.
        /// </summary>
        private void ApplyAudioDeviceChange()
        {
            _settings.Save();
            _controller.ApplySettingsWithoutRestart(new ChangedSettings { AudioDevice = true });
        }

        #endregion

        #region Calls

        /// <summary>
        /// Idle checks use this state; the address is kept so transmit and call-status requests can
        /// tell whether the sender is the device in the call.
        /// </summary>
        public void OnCallConnectedEvent(string sipAddress)
        {
            InvokeOnUiThread(() =>
            {
                _sipAddressInSession = sipAddress;
                _idleService.CarepointIsOnCall(true);
            });
        }

        public void OnCallDisconnectedEvent(string sipAddress)
        {
            // The disconnected address is not compared: any disconnect ends the session.
            InvokeOnUiThread(() =>
            {
                _sipAddressInSession = null;
                _idleService.CarepointIsOnCall(false);
            });
        }

        #endregion

        #region Paired devices

        /// <summary>
        /// A device that is not paired or is disabled gets an error message naming its own address
        /// instead of a call. For example, an address whose username matches a disabled device gets
        /// DeviceIsDisabled.
        /// </summary>
        public void CallPairedDevice(string sipAddress)
        {
            InvokeOnUiThread(() =>
            {
                PairedDevice pairedDevice = FindPairedDevice(sipAddress);
                if (pairedDevice == null)
                {
                    _controller.SendSipCallErrorMessage(new SipCallErrorMessage
                    {
                        Reason = SipCallErrorReason.DeviceDoesNotExist,
                        DestinationSipAddress = sipAddress
                    });
                }
                else if (!pairedDevice.IsEnabled)
                {
                    _controller.SendSipCallErrorMessage(new SipCallErrorMessage
                    {
                        Reason = SipCallErrorReason.DeviceIsDisabled,
                        DestinationSipAddress = sipAddress
                    });
                }
                else
                {
                    _controller.Call(pairedDevice);
                }
            });
        }

        /// <summary>
        /// A null flag leaves that setting as it is.
        /// </summary>
        public void ConfigureAlerts(string sipAddress, bool? enableAppleAlerts, bool? enableSipAlerts)
        {
            // An unknown address changes nothing. A known one is saved even when both flags are
            // null.
            InvokeOnUiThread(() =>
            {
                PairedDevice pairedDevice = FindPairedDevice(sipAddress);
                if (pairedDevice == null)
                {
                    return;
                }

                if (enableAppleAlerts.HasValue)
                {
                    pairedDevice.AreAppleAlertsEnabled = enableAppleAlerts.Value;
                }
                if (enableSipAlerts.HasValue)
                {
                    pairedDevice.AreSipAlertsEnabled = enableSipAlerts.Value;
                }
                SavePairedDevices();
            });
        }

        /// <summary>
        /// Returns false when no paired device has the sender's SIP username.
        /// </summary>
        public bool UpdateToken(string sipAddress, string token)
        {
            // Dispatcher.Invoke is used instead of InvokeOnUiThread because the caller needs the
            // result. It blocks the calling thread until the UI thread has run the lookup and
            // save.
            return Dispatcher.Invoke(() =>
            {
                PairedDevice pairedDevice = FindPairedDevice(sipAddress);
                if (pairedDevice == null)
                {
                    return false;
                }

                pairedDevice.Token = token;
                SavePairedDevices();
                return true;
            });
        }

        public void UpdateDeviceIpBasedOnSipAddress(string sipAddress)
        {
            InvokeOnUiThread(() =>
            {
                PairedDevice pairedDevice = FindPairedDevice(sipAddress);
                // The device is matched by username and its IP is taken from the address. It is
                // saved only when the IP differs, so repeated messages from the same address cause
                // no writes.
                string ipAddress = Sip.P2pSipAddressToIpAddress(sipAddress);
                if (pairedDevice != null && pairedDevice.IpAddress != ipAddress)
                {
                    pairedDevice.IpAddress = ipAddress;
                    SavePairedDevices();
                }
            });
        }

        /// <summary>
        /// Requests from addresses that match no paired device get no reply.
        /// </summary>
        public void OnRequestingAlertConfig(string senderSipAddress)
        {
            InvokeOnUiThread(() =>
            {
                PairedDevice pairedDevice = FindPairedDevice(senderSipAddress);
                if (pairedDevice != null)
                {
                    _controller.SendAlertConfig(senderSipAddress, pairedDevice.AreAppleAlertsEnabled, pairedDevice.AreSipAlertsEnabled);
                }
            });
        }

        /// <summary>
        /// Tells every other enabled device which device answered the alert.
        /// </summary>
        public void OnSipAlertAcknowledged(string senderSipAddress)
        {
            InvokeOnUiThread(() =>
            {
                PairedDevice acknowledgingDevice = FindPairedDevice(senderSipAddress);
                if (acknowledgingDevice == null)
                {
                    return;
                }

                // Devices are compared by reference, so only the acknowledging instance is
                // skipped. Disabled devices get nothing. With three enabled devices, one
                // acknowledging sends two messages.
                foreach (PairedDevice pairedDevice in _pairedDeviceSettings.PairedDeviceList.Where(d => d != acknowledgingDevice && d.IsEnabled))
                {
                    _controller.SendAlertAnsweredMessage(new AlertAnsweredMessage
                    {
                        DestinationSipAddress = pairedDevice.GetP2pSipAddress(),
                        AnsweringDeviceName = acknowledgingDevice.DisplayName
                    });
                }
            });
        }

        public void OnSignalrDeviceConnected(string sipUsername, string connectionId)
        {
            InvokeOnUiThread(() =>
            {
                PairedDevice pairedDevice = FindPairedDevice(sipUsername);
                if (pairedDevice != null)
                {
                    _idleService.DeviceConnected(pairedDevice);
                }
            });
        }

        /// <summary>
        /// A reconnect is handled exactly like a first connect.
        /// </summary>
        public void OnSignalrDeviceReconnected(string sipUsername, string connectionId)
        {
            OnSignalrDeviceConnected(sipUsername, connectionId);
        }

        public void OnSignalrDeviceDisconnected(string sipUsername, string connectionId)
        {
            // The username and connection id are not passed on: the idle service is told only that
            // some device disconnected.
            InvokeOnUiThread(() => _idleService.DeviceDisconnected());
        }

        /// <summary>
        /// Finds the paired device with the SIP username of a P2P SIP address or a bare username.
        /// </summary>
        private PairedDevice FindPairedDevice(string sipAddress)
        {
            // If several devices share a SIP username, the first one in the list is returned.
            return _pairedDeviceSettings.PairedDeviceList.FirstOrDefault(d => Sip.AreSipUsernamesTheSame(sipAddress, d.GetP2pSipAddress()));
        }

        /// <summary>
        /// PairedDevice raises no change notifications, so the list view is refreshed by hand after
        /// each change. This touches the control, so it must run on the UI thread.
        /// </summary>
        private void SavePairedDevices()
        {
            _pairedDeviceSettings.Save();
            _pairedDevicesListView.Items.Refresh();
        }

        private void _addButton_Click(object sender, RoutedEventArgs e)
        {
            var editorWindow = new PairedDeviceEditorWindow { Owner = this };
            if (editorWindow.ShowDialog() == true)
            {
                _pairedDeviceSettings.PairedDeviceList.Add(editorWindow.PairedDevice);
                SavePairedDevices();
            }
        }

        private void _editButton_Click(object sender, RoutedEventArgs e)
        {
            var pairedDevice = _pairedDevicesListView.SelectedItem as PairedDevice;
            if (pairedDevice == null)
            {
                return;
            }

            // The editor is given the selected instance itself, so accepted edits are already in
            // the list when it is saved.
            var editorWindow = new PairedDeviceEditorWindow { Owner = this, PairedDevice = pairedDevice };
            if (editorWindow.ShowDialog() == true)
            {
                SavePairedDevices();
            }
        }

        private void _removeButton_Click(object sender, RoutedEventArgs e)
        {
            var pairedDevice = _pairedDevicesListView.SelectedItem as PairedDevice;
            if (pairedDevice != null)
            {
                _pairedDeviceSettings.PairedDeviceList.Remove(pairedDevice);
                SavePairedDevices();
            }
        }

        #endregion

        #region Device commands

        /// <summary>
        /// Only the device in session may transmit; its presses and releases go to Carepoint.
        /// </summary>
        public void OnTransmitButtonPressed(string senderSipAddress, bool pressed)
        {
            // With no session the sender gets ErrorDeviceNotInSession. When the sender is the
            // device in session, the press or release is posted to Carepoint and echoed as
            // Transmitting or NotTransmitting. Any other sender gets ErrorAnotherDeviceInSession
            // with the session device's name.
            InvokeOnUiThread(() =>
            {
                var transmitResponse = new TransmitResponse { DestinationSipAddress = senderSipAddress };
                if (_sipAddressInSession == null)
                {
                    transmitResponse.Status = TransmitResponse.Statuses.ErrorDeviceNotInSession;
                }
                else if (Sip.AreSipUsernamesTheSame(senderSipAddress, _sipAddressInSession))
                {
                    PostMessageToCarepoint(pressed ? CarepointCommand.TransmitButtonPressed : CarepointCommand.TransmitButtonReleased);
                    transmitResponse.Status = pressed ? TransmitResponse.Statuses.Transmitting : TransmitResponse.Statuses.NotTransmitting;
                }
                else
                {
                    transmitResponse.Status = TransmitResponse.Statuses.ErrorAnotherDeviceInSession;
                    // The name is null when the device in session matches no paired device.
                    transmitResponse.AnotherDeviceInSessionName = FindPairedDevice(_sipAddressInSession)?.DisplayName;
                }

                _controller.SendTransmitStatusMessage(transmitResponse);
            });
        }

        /// <summary>
        /// Follows the same three cases as the transmit handler, answering CarepointNotInCall,
        /// CarepointInCall or ErrorAnotherDeviceInSession.
        /// </summary>
        public void OnRequestingCallStatus(string senderSipAddress)
        {
            InvokeOnUiThread(() =>
            {
                var callStatusResponse = new CallStatusResponse { DestinationSipAddress = senderSipAddress };
                if (_sipAddressInSession == null)
                {
                    callStatusResponse.Status = CallStatusResponse.Statuses.CarepointNotInCall;
                }
                else if (Sip.AreSipUsernamesTheSame(senderSipAddress, _sipAddressInSession))
                {
                    callStatusResponse.Status = CallStatusResponse.Statuses.CarepointInCall;
                }
                else
                {
                    callStatusResponse.Status = CallStatusResponse.Statuses.ErrorAnotherDeviceInSession;
                    callStatusResponse.AnotherDeviceInSessionName = FindPairedDevice(_sipAddressInSession)?.DisplayName;
                }

                _controller.SendCallStatusMessage(callStatusResponse);
            });
        }

        public void OnRequestingConnectionStatus(string senderSipAddress)
        {
            var connectionStatusResponse = new ConnectionStatusResponse { DestinationSipAddress = senderSipAddress };
            // Only Initialized and CallActive count as connected; Initializing, Error and Default
            // all answer Disconnected.
            connectionStatusResponse.Status = _trayIconType == TrayIconType.Initialized || _trayIconType == TrayIconType.CallActive
                ? ConnectionStatus.Connected
                : ConnectionStatus.Disconnected;

            _controller.SendConnectionStatusMessage(connectionStatusResponse);
        }

        public void OnRequestingResourceHangup(string senderSipAddress)
        {
            // The sender is not checked: any device's request is posted to Carepoint.
            PostMessageToCarepoint(CarepointCommand.ResourceHangup);
        }

        public void OnRequestingVersion(string senderSipAddress)
        {
            // The version is the executing assembly's four-part version, such as 1.2.0.0.
            _controller.SendVersion(senderSipAddress, Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        public void OnRequestingSipHangup(string senderSipAddress)
        {
            InvokeOnUiThread(() => _controller.HangUp());
        }

        public void OnRequestingSocketKeepAlive(string senderSipAddress)
        {
            _controller.SendKeepAlive(senderSipAddress);
        }

        #endregion

        #region Windows and restart

        /// <summary>
        /// The batch file beside SipClient.exe waits a few seconds and starts it again.
        /// </summary>
        public void RestartViaBatchFile()
        {
            // The batch file is started before shutdown. The tray icon is disposed first so it
            // does not stay in the notification area after the process ends.
            InvokeOnUiThread(() =>
            {
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RESTART_BATCH_FILE_NAME));
                _notifyIcon.Dispose();
                Application.Current.Shutdown();
            });
        }

        public void HidePasswordWindow()
        {
            _passwordWindow.Hide();
        }

        public void ShowWindow()
        {
            Show();
            // A minimized window is restored before Activate so it actually appears in front.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();
        }

        /// <summary>
        /// Closing only hides the window, so the same instance can be shown again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            // Cancelling the close keeps the window and its controls alive, so later calls from
            // the controller can still update them.
            e.Cancel = true;
        }

        /// <summary>
        /// handled is left false, so WPF still processes the message normally after the controller
        /// is told.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE)
            {
                _controller.UsbDevicesChanged();
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs the action at once on the UI thread, or queues it there from any other thread.
        /// </summary>
        private void InvokeOnUiThread(Action action)
        {
            // On the UI thread the action runs before this method returns. From other threads
            // BeginInvoke queues it and returns at once, so the caller goes on before the action
            // has run.
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(action);
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        #endregion
    }
}
