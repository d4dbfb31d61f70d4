/*
 * Holds one message: identifier, title, body, a read flag and an announcement flag, each mapped to
 * a short JSON key through JsonProperty.
 */
using System;
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiMessage
    {
        [JsonProperty("UID")]
        public Guid UniqueID { get; set; }

        [JsonProperty("T")]
        public string Title { get; set; }

        [JsonProperty("B")]
        public string Body { get; set; }

        [JsonProperty("HR")]
        public bool HasRead { get; set; }

        [JsonProperty("IA")]
        public bool IsAnnouncement { get; set; }
    }
}
