/*
 * Sends Apple push notifications to a list of device tokens and reports progress as status
 * messages on the main window. SendPushNotification picks a certificate file, creates a
 * NotificationService, attaches the static handlers below and queues one notification per token.
 * After each queue attempt it waits, then reads _pushNotificationWasSent, which the success and
 * failure handlers set. A token gets at most two attempts. _mainWindow must be assigned before any
 * call, because the sending loop and most handlers write status through it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using JdSoft.Apple.Apns.Notifications;
using Telranor.Utilities;

namespace QuasaTra
{
    public class PushNotification
    {
        /// <summary>
        /// Every status message goes through this field. A null value makes the first queue attempt
        /// throw.
        /// </summary>
        public static Telranor.SipClient.MainWindow _mainWindow;

        /// <summary>
        /// Holds the outcome of the current attempt: null means no outcome yet, true means the
        /// success handler ran, false means the failure handler ran. It is reset before each queue
        /// attempt.
        /// </summary>
        static bool? _pushNotificationWasSent;

        /// <summary>
        /// Send a push notification to an Apple device.
        /// </summary>
        /// <param name="deviceTokens">return value from the device token retrieval process</param>
        /// <param name="strMessage">the 'alert' content used for push notifications</param>
        /// <param name="useDevelopmentServer">when true, use the certificate for Apple Development Push
        ///     Notification Services, when false use the Apple Production Push Notification Services for
        ///     the certificate</param>
        /// <param name="cancelPush">When true, then cancel push notification and badge by setting it to 0
        ///     so that the OS removes them</param>
        /// <returns></returns>
        public static bool SendPushNotification(List<string> deviceTokens, string strMessage, bool useDevelopmentServer,
            bool cancelPush)
        {
            bool pushSent = false;
            int badge = 1;  // 1 means push notifications are pending (0 means to removed from the phone)
            // Sound stays 0, so the chain below takes its default branch and uses "alert.caf".
            int sound = 0;

            bool useSandbox = useDevelopmentServer;
            string appData = Telranor.Utilities.Paths.GetGdAppDataDirectory() + "\\SIP Client\\";
            string certificateName = appData + "aps_cpremote_production_push.p12";
            // The same flag also selects the sandbox through useSandbox, so the certificate and
            // the server always match.
            if (useDevelopmentServer)
            {
                certificateName = appData + "aps_cpremote_development_push.p12";
            }

            // Use the certificate password if given as the 3rd argument instead of null
            string certificatePassword = null;
            // If certificateName is already an absolute path, Path.Combine returns it unchanged
            // and the base directory has no effect.
            string certificateLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, certificateName);
            var service = new NotificationService(useSandbox, certificateLocation, certificatePassword, 1);
            service.SendRetries = 5;
            service.ReconnectDelay = 5000;

            // These handlers are added again on each call to a new service instance. They update
            // the shared flag that the retry loop reads.
            service.Error += new NotificationService.OnError(service_Error);
            service.NotificationTooLong += new NotificationService.OnNotificationTooLong(service_NotificationTooLong);
            service.BadDeviceToken += new NotificationService.OnBadDeviceToken(service_BadDeviceToken);
            service.NotificationFailed += new NotificationService.OnNotificationFailed(service_NotificationFailed);
            service.NotificationSuccess += new NotificationService.OnNotificationSuccess(service_NotificationSuccess);
            service.Connecting += new NotificationService.OnConnecting(service_Connecting);
            service.Connected += new NotificationService.OnConnected(service_Connected);
            service.Disconnected += new NotificationService.OnDisconnected(service_Disconnected);

            for (int i = 0; i < deviceTokens.Count; i++)
            {
                var notification = new Notification(deviceTokens[i]);
                // A cancel sets only Badge to 0, with no alert body or sound, so the phone clears
                // its badge.
                if (cancelPush) // Remove all push (pending)
                {
                    notification.Payload.Badge = 0;
                }
                else
                {
                    notification.Payload.Alert.Body = strMessage;
                    if (sound == 1)
                    {
                        // Low sound
                        notification.Payload.Sound = "alertlow.caf";
                    }
                    else if (sound == 2)
                    {
                        // Normal sound
                        notification.Payload.Sound = "alert.caf";
                    }
                    else if (sound == 3)
                    {
                        // High sound
                        notification.Payload.Sound = "alerthigh.caf";
                    }
                    else
                    {
                        // Normal sound (default)
                        notification.Payload.Sound = "alert.caf";
                    }
                    notification.Payload.Badge = badge;
                }

                // The loop makes at most two attempts. On the first, the count goes to 1 and a
                // retry message is shown unless the flag is true. On the second, the count reaches
                // 2 and the loop ends. A false flag or a null flag (no callback yet) both lead to
                // the retry, and the retry queues the same notification object again.
                int intNumberOfTries = 0;
                do
                {
                    _pushNotificationWasSent = null;
                    if (service.QueueNotification(notification))
                    {
                        _mainWindow.AddStatusMessage(
                            $"Push notification queued (device token: {deviceTokens[i]}).");
                        // pushSent is overwritten on every attempt. It reports only whether the
                        // last token's last attempt was queued, not whether it was delivered. With
                        // an empty token list it stays false.
                        pushSent = true;
                    }
                    else
                    {
                        _mainWindow.AddStatusMessage(
                            $"Error queueing push notification (device token: {deviceTokens[i]}).");
                        pushSent = false;
                    }

                    // This pause gives the success or failure handler time to set the flag before
                    // it is checked.
                    System.Threading.Thread.Sleep(2000);
                    if (_pushNotificationWasSent == true)
                    {
                        break;
                    }
                    if (++intNumberOfTries >= 2)
                    {
                        break;
                    }

                    _mainWindow.AddStatusMessage(
                        $"Retrying sending push notification to (device token: {deviceTokens[i]}).");
                }
                while (true);
            }
            // The service is closed and disposed only after every token has been processed.
            service.Close();
            service.Dispose();
            return pushSent;
        }

        static void service_BadDeviceToken(object sender, BadDeviceTokenException ex)
        {
            _mainWindow.AddStatusMessage("Bad Device Token: " + ex.Message);
        }

        static void service_Disconnected(object sender)
        {
        }

        static void service_Connected(object sender)
        {
        }

        static void service_Connecting(object sender)
        {
        }

        static void service_NotificationTooLong(object sender, NotificationLengthException ex)
        {
            _mainWindow.AddStatusMessage("Push notification is too long: " + ex.Message);
        }

        /// <summary>
        /// Setting the flag to true makes the sending loop stop retrying this token.
        /// </summary>
        static void service_NotificationSuccess(object sender, Notification notification)
        {
            _pushNotificationWasSent = true;
            _mainWindow.AddStatusMessage(
                $"Push notification success (device token: {notification.DeviceToken}).");
        }

        /// <summary>
        /// A false flag lets the loop retry if an attempt remains.
        /// </summary>
        static void service_NotificationFailed(object sender, Notification notification)
        {
            _pushNotificationWasSent = false;
            _mainWindow.AddStatusMessage(
                $"Push notification failed (device token: {notification.DeviceToken}).");
        }

        static void service_Error(object sender, Exception ex)
        {
            _mainWindow.AddStatusMessage("Push notification error: " + ex.Message);
        }
    }
}
