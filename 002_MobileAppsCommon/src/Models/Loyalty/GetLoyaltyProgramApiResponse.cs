/*
 * Describes a loyalty program as the server returns it: its ID, congratulation and reward text,
 * image URLs, and point and redemption counters. Each value maps from a short JSON key onto the
 * response base, and several keys match those in the scan response.
 */
using System;
using Newtonsoft.Json;
using MobileApps.Common.Models.Response;

namespace MobileApps.Common.Models.Loyalty
{
    public class GetLoyaltyProgramApiResponse : AppResponseBase
    {
        [JsonProperty("UID")]
        public Guid UniqueID {
            get;
            set;
        }

        [JsonProperty("CT")]
        public  string CongratsTitle {
            get;
            set;
        }

        [JsonProperty("CST")]
        public string CongratsSubTitle {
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

        [JsonProperty("TIU")]
        public string TileImageUrl {
            get;
            set;
        }

        [JsonProperty("BIU")]
        public string BackgroundImageUrl {
            get;
            set;
        }

        /// <summary>
        /// Plain ints, unlike the nullable counts in ScanLoyaltyCodeApiResponse, so an absent key
        /// leaves 0 here.
        /// </summary>
        [JsonProperty("PRQ")]
        public int PointsRequired {
            get;
            set;
        }

        [JsonProperty("PRM")]
        public int PointsRemaining {
            get;
            set;
        }

        /// <summary>
        /// Uses the same "MRR" key as the redeem and scan responses; false when absent.
        /// </summary>
        [JsonProperty("MRR")]
        public bool MaxRepeatsReached {
            get;
            set;
        }

        /// <summary>
        /// Count of rewards not yet redeemed, 0 when the key is missing.
        /// </summary>
        [JsonProperty("RNR")]
        public int RewardsNotRedeemed {
            get;
            set;
        }
    }
}
