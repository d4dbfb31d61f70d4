/*
 * Describes an offer: identifier, title, description, decimal cost, tile and header image URLs, a
 * flag saying whether the header is a video, and the number of redemptions remaining, all
 * serialized under short JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiOffer
    {
        [JsonProperty("UID")]
        public Guid UniqueID { get; set; }

        [JsonProperty("T")]
        public string Title { get; set; }

        [JsonProperty("D")]
        public string Description { get; set; }

        [JsonProperty("C")]
        public decimal Cost { get; set; }

        [JsonProperty("TIU")]
        public string TileImageUrl { get; set; }

        [JsonProperty("HIU")]
        public string HeaderImageUrl { get; set; }

        [JsonProperty("IHV")]
        public bool IsHeaderVideo { get; set; }

        [JsonProperty("RR")]
        public int RedemptionsRemaining { get; set; }
    }
}
