/*
 * A response with one offer's id, title, description, cost, images, header-video flag and
 * remaining redemptions, plus the base error list.
 */
using System;

using Newtonsoft.Json;


namespace MobileApps.Common.Models.Response
{
    public class GetOfferApiResponse : AppResponseBase
    {
        [JsonProperty("UID")]
        public Guid UniqueID { get; set; }

        [JsonProperty("T")]
        public string Title { get; set; }

        [JsonProperty("D")]
        public string Description { get; set; }

        /// <summary>
        /// Decimal keeps amounts such as 9.95 exact; an absent key leaves 0.
        /// </summary>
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
