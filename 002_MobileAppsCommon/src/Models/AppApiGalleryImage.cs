/*
 * Describes one gallery image by its identifier and two image URLs, each serialized under a short
 * JSON key.
 */
using System;
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiGalleryImage
    {
        [JsonProperty("UID")]
        public Guid UniqueID { get; set; }

        [JsonProperty("TIU")]
        public string ThumbImageUrl { get; set; }

        [JsonProperty("LIU")]
        public string LargeImageUrl { get; set; }
    }
}
