using Newtonsoft.Json;

using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.Request
{
    /// <summary>
    /// The server only recognises the short keys set here, so the attributes must stay.
    /// </summary>
    public class UpdateNotificationCountRequest
    {
        // Seriously, not defining these with Json attributes only causes the server side
        // to not recognise them... no idea how default called this method
        // Presumably because the request is being built in an anonymous object
        [JsonProperty(PropertyName = "DA")]
        public bool IsDependentApp { get; set; }

        [JsonProperty(PropertyName = "UNT")]
        public UpdateNotificationType UpdateNotificationType { get; set; }

        /// <summary>
        /// The server uses both values to decide which count changes.
        /// </summary>
        public UpdateNotificationCountRequest(bool isDependentApp, UpdateNotificationType updateNotificationType)
        {
            IsDependentApp = isDependentApp;
            UpdateNotificationType = updateNotificationType;
        }
    }
}
