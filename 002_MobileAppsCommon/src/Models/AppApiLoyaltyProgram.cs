/*
 * Holds a loyalty program's identifier, reward text, tile image URL and title-on-tile flag, each
 * serialized under a short JSON key.
 */
using System;
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiLoyaltyProgram
    {
        [JsonProperty("UID")]
        public Guid UniqueID { get; set; }

        [JsonProperty("RE")]
        public string Reward { get; set; }

        [JsonProperty("TIU")]
        public string TileImageUrl { get; set; }

        [JsonProperty("ITSOT")]
        public bool IsTitleShownOnTile { get; set; }
    }
}
