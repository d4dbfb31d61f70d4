/*
 * Pairs an application key with a text message, serialized under the short JSON keys "AK" and "M".
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class ContainerRemoveDataAccess
    {
        [JsonProperty(PropertyName = "AK")]
        public string ApplicationKey { get; set; }

        [JsonProperty(PropertyName = "M")]
        public string Message { get; set; }
    }
}
