/*
 * Holds a comment's text, its creation time and the name of the member who wrote it, under short
 * JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiPageComment
    {
        [JsonProperty("C")]
        public string Comment { get; set; }

        [JsonProperty("CA")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("MN")]
        public string MemberName { get; set; }
    }
}
