/*
 * Adds the auto-login URL, read from JSON key "ALU", to the response base.
 */
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class GetCAAutoLoginUrlApiResponse : AppResponseBase
    {
        [JsonProperty("ALU")]
        public string AutoLoginUrl { get; set; }
    }
}
