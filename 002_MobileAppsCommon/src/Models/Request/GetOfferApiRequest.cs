/*
 * Carries one offer id, set by the constructor and sent under the short key OUID.
 */
using System;

using Newtonsoft.Json;


namespace MobileApps.Common.Models.Request
{
    public class GetOfferApiRequest
    {
        [JsonProperty("OUID")]
        public Guid OfferUniqueID { get; set; }

        public GetOfferApiRequest(Guid offerUniqueId)
        {
            OfferUniqueID = offerUniqueId;
        }
    }
}
