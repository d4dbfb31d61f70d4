/*
 * Carries an action type, an optional id and a LatLng string, all under their property names,
 * since no JsonProperty is applied.
 */
using Newtonsoft.Json;
using System;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.Request
{
    public class RegisterStatisticActionApiRequest
    {
        public StatisticActionType ActionType { get; set; }

        public Guid? UniqueID { get; set; }

        /// <summary>
        /// Stored as given; nothing here checks its text format.
        /// </summary>
        public String LatLng { get; set; }

        public RegisterStatisticActionApiRequest(StatisticActionType actionType, Guid? uniqueID, string latLng)
        {
            ActionType = actionType;
            UniqueID = uniqueID;
            LatLng = latLng;
        }
    }
}
