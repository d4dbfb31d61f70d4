/*
 * Request to redeem a program's reward, carrying the program ID and a location string, both set by
 * the constructor and serialized under their property names.
 */
using System;

namespace MobileApps.Common.Models.Loyalty
{
    public class RedeemLoyaltyRewardApiRequest
    {
        public Guid LoyaltyProgramUniqueID {
            get;
            set;
        }

        public string LatLng {
            get;
            set;
        }

        public RedeemLoyaltyRewardApiRequest (Guid loyaltyProgramUniqueID, string latLng)
        {
            LoyaltyProgramUniqueID = loyaltyProgramUniqueID;
            LatLng = latLng;
        }
    }
}
