/*
 * Builds the APNs JSON body for one message: GetIosPayload always puts content-available and badge
 * inside "aps" and adds alert and sound only for a non-silent push, while DeviceTokens carries the
 * recipients alongside it.
 */
using Newtonsoft.Json.Linq;

namespace Telranor.SipClient.Push_Notifications
{
    public class AppleNotification
    {
        /// <summary>
        /// Fixed at 1 and private, so every payload asks iOS to deliver the push to the app for
        /// background processing.
        /// </summary>
        private int ContentAvailable { get; set; } = 1;
        public string CollapseKey { get; set; } = "update_data";
        public int Badge { get; set; }
        public string Sound { get; set; }
        public string Message { get; set; }
        public bool HasMessage => !string.IsNullOrEmpty(Message);

        public JObject GetIosPayload(bool isSilent)
        {
            var json = new JObject(
                new JProperty("aps", new JObject(
                    new JProperty("content-available", ContentAvailable)
                )));

            var aps = (JObject)json["aps"];

            if (!isSilent)
            {
                aps.Add(new JProperty("alert", Message));
                aps.Add(new JProperty("sound", Sound));
            }

            // Badge is added in both cases, so a silent push with Badge 0 clears the app icon's
            // count.
            aps.Add(new JProperty("badge", Badge));

            return json;
        }

        public System.Collections.Generic.List<string> DeviceTokens = new System.Collections.Generic.List<string>();
    }
}
