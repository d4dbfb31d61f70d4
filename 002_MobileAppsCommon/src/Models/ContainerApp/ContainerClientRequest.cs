/*
 * Describes one app shown by the container client, with its identity, display assets and
 * notification count. Each property is serialized by Json.NET under a short key, so renaming a C#
 * property leaves the wire format unchanged, while editing a JsonProperty name changes it.
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class ContainerClientRequest
    {
        [JsonProperty(PropertyName = "UID")]
        public string UniqueID { get; set; }

        [JsonProperty(PropertyName = "AK")]
        public string ApplicationKey { get; set; }

        [JsonProperty(PropertyName = "AT")]
        public string AppTitle { get; set; }

        [JsonProperty(PropertyName = "AI")]
        public string AppIcon { get; set; }

        [JsonProperty(PropertyName = "NC")]
        public int NotificationCount { get; set; }

        [JsonProperty(PropertyName = "VLU")]
        public string VendorLogoImageUrl { get; set; }

        [JsonProperty(PropertyName = "VLBU")]
        public string VendorLoginBackdropImageUrl { get; set; }
    }
}
