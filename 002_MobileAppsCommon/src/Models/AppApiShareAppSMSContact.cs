/*
 * Holds one SMS recipient's name and phone number for sharing the app.
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiShareAppSMSContact
    {
        [JsonProperty("N")]
        public string Name { get; set; }

        [JsonProperty("PN")]
        public string PhoneNumber { get; set; }
    }
}
