using System;

using Newtonsoft.Json;

using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.Request
{
    /// <summary>
    /// Log entry sent to the server; the time is stamped at creation.
    /// </summary>
    public class LogRequest
    {
        /// <summary>
        /// Used only on the client for resends and never sent.
        /// </summary>
        [JsonIgnore]
        public int RetryCount { get; set; }

        // Seriously, not defining these with Json attributes only causes the server side
        // to not recognise them... no idea how default called this method
        // Presumably because the request is being built in an anonymous object
        [JsonProperty(PropertyName = "AK")]
        public Guid? AuthenticationKey { get; set; }

        [JsonProperty(PropertyName = "L")]
        public AppLoggingLevel Level { get; set; }

        [JsonProperty(PropertyName = "T")]
        public AppLogType LogType { get; set; }

        [JsonProperty(PropertyName = "M")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "D")]
        public string Details { get; set; }

        [JsonProperty(PropertyName = "ED")]
        public DateTime EventDateTime { get; set; }

        [JsonProperty(PropertyName = "E")]
        public string Exception { get; set; }

        /// <summary>
        /// Records the time in UTC when the entry is made, not when it is sent, so a resent entry
        /// keeps its original time. Exception is left null.
        /// </summary>
        public LogRequest(Guid? authenticationKey, AppLoggingLevel level, AppLogType logType, string message, string details)
        {
            EventDateTime = DateTime.UtcNow;
            RetryCount = 0;
            AuthenticationKey = authenticationKey;
            Level = level;
            LogType = logType;
            Message = message;
            Details = details;
        }
    }
}
