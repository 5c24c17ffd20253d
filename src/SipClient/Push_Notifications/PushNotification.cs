/*
 * Sends a text push to a list of iOS device tokens and reports progress as status lines in the
 * main window. SendPushNotification chooses the message, sound and badge. While USE_IOS_13_PUSHES
 * is true it hands off to SendIos13PushNotification. Otherwise it queues each token through a
 * certificate-based NotificationService and waits on that service's events. The event handlers and
 * the retry loop share the static _pushNotificationWasSent flag, and every status line goes
 * through _mainWindow, so messages are dropped while it is null.
 */
using Telranor.Utilities;
using JdSoft.Apple.Apns.Notifications;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Telranor.SipClient.Push_Notifications
{
    public class PushNotification
    {
        public enum ApnServerType
        {
            Development,
            Production
        }

        /// <summary>
        /// Set by the window that wants status lines; every use is null-conditional.
        /// </summary>
        public static MainWindow _mainWindow = null;

        

        /// <summary>
        /// Selects the branch in SendPushNotification; the certificate path runs only when this is
        /// false.
        /// </summary>
        public static bool USE_IOS_13_PUSHES = true;

        /// <summary>
        /// Returns true only if no token got an error result or threw. One failure does not stop
        /// the remaining tokens, and an empty token list returns true.
        /// </summary>
        public static async Task<bool> SendIos13PushNotification(List<string> deviceTokens, bool developmentMode, int badge, string message, string sound, bool isSilent = false)
        {
            {
                var an = new AppleNotification
                {
                    Badge = badge,
                    Message = message,
                    Sound = sound,
                    DeviceTokens = deviceTokens
                };

                var p8PrivateKey = "YOUR_APNS_P8_PRIVATE_KEY";

                using (var applePusher = new ApplePusher(p8PrivateKey, "YOUR_APNS_KEY_ID", "YOUR_APPLE_TEAM_ID", "YOUR_APP_BUNDLE_ID",
                           developmentMode ? ApnServerType.Development : ApnServerType.Production))
                {
                    // The payload is built and serialized once, and the same JSON goes to every
                    // token.
                    var jsonMessage = JsonHelper.Serialize(an.GetIosPayload(isSilent));

                    var apnsCollapseId = default(string);

                    var apnsPriority = 0;

                    var silent = isSilent;

                    // A silent push gets a time-to-live of 5 and a visible one gets 10; the value
                    // is passed straight to SendAsync.
                    var apnsTimeToLive = silent ? 5 : 10;

                    var success = true;

                    foreach (var dt in an.DeviceTokens)
                    {
                        try
                        {
                            _mainWindow?.AddStatusMessage($"Sending iOS push notification to device #{dt}");

                            var result = await applePusher.SendAsync(jsonMessage, dt, apnsCollapseId, apnsPriority, apnsTimeToLive, silent);

                            // A non-null result from SendAsync is treated as that token's error
                            // description and is shown in the status line.
                            if (result != null)
                            {
                                var message1 = $"Error pushing notification to device with token: {dt}. {result}";
                                _mainWindow?.AddStatusMessage(message1);

                                success = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            var message1 = $"Exception pushing notification to device with token: {dt}. {ex.Message}";
                            _mainWindow?.AddStatusMessage(message1);

                            success = false;
                        }
                    }

                    return success;
                }
            }
        }



        /// <summary>
        /// With cancelPush the message is empty and the badge is 0; otherwise the text goes out
        /// with a sound and badge 1. The return value comes from whichever send path is in use.
        /// </summary>
        public static async Task<bool> SendPushNotification(List<string> deviceTokens, string strMessage, bool useDevelopmentServer, bool cancelPush)
        {
            // Fixed at 0, so both sound chains below fall through to the else branch and pick
            // "alert.caf".
            var soundFileNameType = 0;
            var badge = 0;
            var message = "";
            var sound = "";

            if (!cancelPush)
            {
                message = strMessage;

                if (soundFileNameType == 1)
                {
                    sound = "alertlow.caf";
                }
                else if (soundFileNameType == 2)
                {
                    sound = "alert.caf";
                }
                else if (soundFileNameType == 3)
                {
                    sound = "alerthigh.caf";
                }
                else
                {
                    sound = "alert.caf";
                }

                badge = 1;
            }

            if (USE_IOS_13_PUSHES)
            {
                // Silence is derived from the sound. A cancel leaves the sound empty, so it goes
                // out as a silent push with badge 0 and no alert. A normal message has "alert.caf"
                // and is sent visibly.
                return await SendIos13PushNotification(deviceTokens, useDevelopmentServer, badge, message, sound, string.IsNullOrEmpty(sound));
            }

            var result = false;

            var badgeNum = 1;

            var boolUseDevelopmentServer = useDevelopmentServer;

            // The certificate is read from the app data folder, and the development server uses a
            // separate file.
            var serverDataDirectory = Paths.GetGdAppDataDirectory() + "\\SIP Client\\";
            var p12File = serverDataDirectory + "aps_cpremote_production_push.p12";             // push production

            if (useDevelopmentServer)
            {
                p12File = serverDataDirectory + "aps_cpremote_development_push.p12";             // push development
            }

            const string p12FilePassword = null;
            // If p12File is already an absolute path, Path.Combine returns it unchanged; otherwise
            // it is resolved under the application's base directory.
            var p12FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p12File);

            var service = new NotificationService(boolUseDevelopmentServer, p12FilePath, p12FilePassword, 1);
            service.SendRetries = 5; //5 retries before generating notificationfailed event
            service.ReconnectDelay = 5000; //5 seconds

            // The handlers are attached before anything is queued, so success and failure events
            // for the first notification already reach _pushNotificationWasSent and the status
            // window.
            service.Error += new NotificationService.OnError(service_Error);
            service.NotificationTooLong += new NotificationService.OnNotificationTooLong(service_NotificationTooLong);
            service.BadDeviceToken += new NotificationService.OnBadDeviceToken(service_BadDeviceToken);
            service.NotificationFailed += new NotificationService.OnNotificationFailed(service_NotificationFailed);
            service.NotificationSuccess += new NotificationService.OnNotificationSuccess(service_NotificationSuccess);
            service.Connecting += new NotificationService.OnConnecting(service_Connecting);
            service.Connected += new NotificationService.OnConnected(service_Connected);
            service.Disconnected += new NotificationService.OnDisconnected(service_Disconnected);

            // With an empty token list the loop is skipped and the method returns false.
            for (var i = 0; i < deviceTokens.Count; i++)
            {
                var notification = new Notification(deviceTokens[i]);

                // A cancel only resets the badge to 0 and carries no alert body or sound.
                if (cancelPush)
                {
                    notification.Payload.Badge = 0;
                }
                else
                {
                    notification.Payload.Alert.Body = strMessage;

                    if (soundFileNameType == 1)
                    {
                        notification.Payload.Sound = "alertlow.caf";
                    }
                    else if (soundFileNameType == 2)
                    {
                        notification.Payload.Sound = "alert.caf";
                    }
                    else if (soundFileNameType == 3)
                    {
                        notification.Payload.Sound = "alerthigh.caf";
                    }
                    else
                    {
                        notification.Payload.Sound = "alert.caf";
                    }

                    notification.Payload.Badge = badgeNum;
                }

                int attempts = 0;

                while (true)
                {
                    // The flag is cleared before each attempt, so only an outcome raised after
                    // this queueing can end the loop early.
                    _pushNotificationWasSent = null;

                    if (service.QueueNotification(notification))
                    {
                        _mainWindow?.AddStatusMessage($"Push notification queued (device token: {deviceTokens[i]}).");
                        result = true;
                    }
                    else
                    {
                        _mainWindow?.AddStatusMessage($"Error queueing push notification (device token: {deviceTokens[i]}).");
                        result = false;
                    }

                    // Blocks the calling thread for two seconds to give the service time to raise
                    // a success or failure event before the flag is checked.
                    Thread.Sleep(2000);

                    // Each token gets at most two attempts. With no success event after the first
                    // sleep, attempts becomes 1 and the notification is queued again. After the
                    // second sleep attempts reaches 2, and the loop breaks whatever the flag
                    // holds.
                    if (_pushNotificationWasSent == true || ++attempts >= 2)
                    {
                        break;
                    }

                    _mainWindow?.AddStatusMessage($"Retrying sending push notification to (device token: {deviceTokens[i]}).");
                }

            }

            service.Close();
            service.Dispose();

            // result is overwritten on every attempt, so it reports whether the last queue call
            // for the last token was accepted, not whether delivery succeeded.
            return result;
        }

        /// <summary>
        /// null means no outcome yet for the current attempt; the success and failure handlers set
        /// it to true or false.
        /// </summary>
        private static Boolean? _pushNotificationWasSent = null;

        private static void service_BadDeviceToken(object sender, BadDeviceTokenException ex)
        {
            _mainWindow?.AddStatusMessage("Bad Device Token: " + ex.Message);
        }

        private static void service_Disconnected(object sender)
        {
        }

        private static void service_Connected(object sender)
        {
        }

        private static void service_Connecting(object sender)
        {
        }

        private static void service_NotificationTooLong(object sender, NotificationLengthException ex)
        {
            _mainWindow?.AddStatusMessage("Push notification is too long: " + ex.Message);
        }

        private static void service_NotificationSuccess(object sender, Notification notification)
        {
            // Lets the retry loop for the current token stop at its next check.
            _pushNotificationWasSent = true;
            _mainWindow?.AddStatusMessage($"Push notification success (device token: {notification.DeviceToken}).");
        }

        private static void service_NotificationFailed(object sender, Notification notification)
        {
            // false does not end the retries early; only true stops the loop before the second
            // attempt.
            _pushNotificationWasSent = false;
            _mainWindow?.AddStatusMessage($"Push notification failed (device token: {notification.DeviceToken}).");
        }

        private static void service_Error(object sender, Exception ex)
        {
            _mainWindow?.AddStatusMessage("Push notification error: " + ex.Message);
        }
    }
}
