/*
 * Reports how many redemptions remain and whether the maximum repeat count is reached, under JSON
 * keys "RR" and "MRR".
 */
using Newtonsoft.Json;
using MobileApps.Common.Models.Response;

namespace MobileApps.Common.Models.Loyalty
{
    public class RedeemLoyaltyRewardApiResponse : AppResponseBase
    {
        [JsonProperty("RR")]
        public int RedemptionsRemaining {
            get;
            set;
        }

        [JsonProperty("MRR")]
        public bool MaxRepeatsReached {
            get;
            set;
        }
    }
}
