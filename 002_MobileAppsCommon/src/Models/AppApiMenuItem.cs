/*
 * Describes one menu entry by its key, display name and icon image, each bound to a short JSON
 * key.
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiMenuItem
    {
        [JsonProperty("K")]
        public string Key { get; set; }

        [JsonProperty("N")]
        public string Name { get; set; }

        [JsonProperty("II")]
        public string IconImage { get; set; }
    }
}
