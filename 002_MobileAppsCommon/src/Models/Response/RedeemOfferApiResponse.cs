/*
 * Reports a redemption: the offer id, remaining and total redemption counts, purchase term and
 * success text, each under a short key. The counts are 0 when their keys are absent.
 */
using System;

using Newtonsoft.Json;

namespace MobileApps.Common.Models.Response
{
    public class RedeemOfferApiResponse : AppResponseBase
    {
        [JsonProperty("OUID")]
        public Guid OfferUniqueID { get; set; }

        [JsonProperty("RR")]
        public int RedemptionsRemaining { get; set; }

        [JsonProperty("TR")]
        public int TotalRedemptions { get; set; }

        [JsonProperty("PT")]
        public string PurchaseTerm { get; set; }

        [JsonProperty("RST")]
        public string RedemptionSuccessText { get; set; }
    }
}
