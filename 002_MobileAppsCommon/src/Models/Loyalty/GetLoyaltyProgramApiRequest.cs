/*
 * Request for a loyalty program, identified by the unique ID given to the constructor and sent as
 * JSON key "UID".
 */
using Newtonsoft.Json;

using System;

namespace MobileApps.Common.Models.Loyalty
{
    public class GetLoyaltyProgramApiRequest
    {
        [JsonProperty("UID")]
        public Guid UniqueID {
            get;
            set;
        }

        public GetLoyaltyProgramApiRequest (Guid uniqueID)
        {
            UniqueID = uniqueID;
        }
    }
}
