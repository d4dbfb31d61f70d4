using Newtonsoft.Json;
using System.Collections.Generic;

namespace MobileApps.Common.Models
{
    /// <summary>
    /// Wrapper so the list serialises under the TH key; the list may be null when absent from the
    /// payload.
    /// </summary>
    public class AppApiTradingHours
    {
        /// <summary>
        /// The trading hours to add.
        /// </summary>
        [JsonProperty(PropertyName = "TH")]
        public List<AppApiTradingHour> TradingHours { get; set; }
    }
}
