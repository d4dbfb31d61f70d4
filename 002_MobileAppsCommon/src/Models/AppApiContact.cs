/*
 * Holds a vendor's contact details and social profile links. Each property is bound to a short
 * JSON key through JsonProperty, so renaming a property leaves the wire format unchanged, while
 * editing a key changes what the server must send.
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiContact
    {
        [JsonProperty("VA")]
        public string VendorAddress { get; set; }

        [JsonProperty("VP")]
        public string VendorPhone { get; set; }

        [JsonProperty("VEA")]
        public string VendorEmailAddress { get; set; }

        [JsonProperty("VETA")]
        public string VendorEmailTrackingAddress { get; set; }

        [JsonProperty("VW")]
        public string VendorWebsite { get; set; }

        [JsonProperty("VSFU")]
        public string VendorSocialFacebookUrl { get; set; }

        [JsonProperty("VSIU")]
        public string VendorSocialInstagramUrl { get; set; }

        [JsonProperty("VSTU")]
        public string VendorSocialTwitterUrl { get; set; }

        [JsonProperty("VSSU")]
        public string VendorSocialSnapchatUrl { get; set; }
    }
}
