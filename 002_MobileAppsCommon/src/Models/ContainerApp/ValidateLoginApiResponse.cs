/*
 * Adds the login type, a CALoginType read from JSON key "LT", to the response base.
 */
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.ContainerApp
{
    public class ValidateLoginApiResponse : AppResponseBase
    {
        [JsonProperty("LT")]
        public CALoginType LoginType { get; set; }
    }
}
