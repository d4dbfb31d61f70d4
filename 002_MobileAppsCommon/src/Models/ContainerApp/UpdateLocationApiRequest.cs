/*
 * Carries a coordinate pair, serialized under the JSON keys "lat" and "lng".
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class UpdateLocationApiRequest
    {
        [JsonProperty("lat")]
        public double Latitude { get; set; }

        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }
}
