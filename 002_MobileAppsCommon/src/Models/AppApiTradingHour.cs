using Newtonsoft.Json;
using System;

namespace MobileApps.Common.Models
{
    /// <summary>
    /// Only the five keyed fields travel over the wire; the JsonIgnore members are filled in
    /// locally after load and start at defaults.
    /// </summary>
    public class AppApiTradingHour
    {
        /// <summary>
        /// The day of the week the trading hour applies to.
        /// </summary>
        [JsonProperty(PropertyName = "D")]
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// The time (as either a time span i.e. 13:05:23.000 or a date time) the store opens. If this is null the store is closed.
        /// </summary>
        [JsonProperty(PropertyName = "OT")]
        public string OpenTime { get; set; }

        /// <summary>
        /// The time (as a date time) the store closes. If this is null the store is closed.
        /// </summary>
        [JsonProperty(PropertyName = "CT")]
        public string CloseTime { get; set; }

        /// <summary>
        /// Optional custom name to be used instead of the default day of week name.
        /// </summary>
        [JsonProperty(PropertyName = "CN")]
        public string CustomName { get; set; }

        /// <summary>
        /// Optional date to be used instead of the day of the week. If set this takes priority and the trading hours only get used once, on this day. After this date in the past they are discarded.
        /// </summary>
        [JsonProperty(PropertyName = "CD")]
        public DateTime? CustomDate { get; set; }

        /// <summary>
        /// If the store is currently closed for the day.
        /// </summary>
        [JsonIgnore]
        public bool IsClosed => TimeProvider.Current.Now >= CloseTimeAsDate || (OpenTime == null  && CloseTime == null);

        /// <summary>
        /// Returns the display text for the opening time.
        /// </summary>
        [JsonIgnore]
        public string OpenTimeText { get; set; }

        /// <summary>
        /// Returns the display text for the closing time.
        /// </summary>
        [JsonIgnore]
        public string CloseTimeText { get; set; }

        /// <summary>
        /// The open time as a date.
        /// </summary>
        [JsonIgnore]
        public DateTime OpenTimeAsDate { get; set; }

        /// <summary>
        /// The close time as a date.
        /// </summary>
        [JsonIgnore]
        public DateTime CloseTimeAsDate { get; set; }

        /// <summary>
        /// Indicates the trading hour has passed and should be ignored.
        /// </summary>
        [JsonIgnore]
        public bool InPast { get; set; }
    }
}
