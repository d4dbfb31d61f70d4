/*
 * Holds a vendor address with optional coordinates; the nullable latitude and longitude stay null
 * when the JSON omits them.
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiMap
    {
        [JsonProperty("VA")]
        public string VendorAddress { get; set; }

        [JsonProperty("VALA")]
        public double? VendorAddressLat { get; set; }

        [JsonProperty("VALN")]
        public double? VendorAddressLng { get; set; }
    }
}
