/*
 * Result of scanning a loyalty code: the outcome, the title and message to show, the reward text
 * and point counters, all mapped from short JSON keys onto the response base. The keys "RE", "RD",
 * "CT", "CST", "PRQ", "PRM", "MRR" and "RNR" match those in the loyalty program response, so one
 * payload shape can fill the shared fields of both.
 */
using System;
using Newtonsoft.Json;
using static MobileApps.Common.SharedMobileHelper;
using MobileApps.Common.Models.Response;

namespace MobileApps.Common.Models.Loyalty
{
    public class ScanLoyaltyCodeApiResponse : AppResponseBase
    {
        [JsonProperty("LPUID")]
        public Guid LoyaltyProgramUniqueID {
            get;
            set;
        }

        [JsonProperty("RE")]
        public string Reward {
            get;
            set;
        }

        [JsonProperty("RD")]
        public string RewardDescription {
            get;
            set;
        }

        [JsonProperty("CT")]
        public string CongratsTitle {
            get;
            set;
        }

        [JsonProperty("CST")]
        public string CongratsSubTitle {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a missing or null JSON value stays null rather than becoming 0; check
        /// HasValue before doing arithmetic with it.
        /// </summary>
        [JsonProperty("PRQ")]
        public int? PointsRequired {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable, so it reads as 0 when the key is absent.
        /// </summary>
        [JsonProperty("PA")]
        public int PointsAdded {
            get;
            set;
        }

        /// <summary>
        /// Nullable like PointsRequired; null means the server sent no remaining count.
        /// </summary>
        [JsonProperty("PRM")]
        public int? PointsRemaining {
            get;
            set;
        }

        [JsonProperty("MRR")]
        public bool MaxRepeatsReached {
            get;
            set;
        }

        /// <summary>
        /// Scan outcome as a LoyaltyScanResult value; ResultTitle and ResultMessage carry the text
        /// to show for it.
        /// </summary>
        [JsonProperty("LSR")]
        public LoyaltyScanResult Result {
            get;
            set;
        }

        [JsonProperty("LRT")]
        public string ResultTitle {
            get;
            set;
        }

        [JsonProperty("LRM")]
        public string ResultMessage {
            get;
            set;
        }

        [JsonProperty("RNR")]
        public int RewardsNotRedeemed {
            get;
            set;
        }
    }
}
