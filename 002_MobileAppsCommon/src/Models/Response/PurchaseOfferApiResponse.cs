/*
 * Adds a purchase term and a success text, under PT and PST, to the base error list.
 */
using Newtonsoft.Json;


namespace MobileApps.Common.Models.Response
{
    public class PurchaseOfferApiResponse : AppResponseBase
    {
        [JsonProperty("PT")]
        public string PurchaseTerm { get; set; }

        [JsonProperty("PST")]
        public string PurchaseSuccessText { get; set; }
    }
}
