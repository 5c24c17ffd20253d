/*
 * Wraps Json.NET with one shared settings object that uses camel-case property names, so Serialize
 * and Deserialize apply the same naming in both directions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Telranor.SipClient.Push_Notifications
{
    public static class JsonHelper
    {
        /// <summary>
        /// Created once and reused by every call.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static TObject Deserialize<TObject>(string json)
        {
            return JsonConvert.DeserializeObject<TObject>(json, settings);
        }
    }
}
