/*
 * A response carrying lists of pages, loyalty programs, offers, messages and menus, plus font
 * names and file names and the messaging and alert flags, each under a short key. Errors and
 * Success come from the base.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MobileApps.Common.Models.Response
{
    public class GetHomeAppApiResponse : AppResponseBase
    {
        [JsonProperty("P")]
        public List<AppApiPage> Pages { get; set; }

        /// <summary>
        /// Each list stays null when its key is missing from the JSON, so check it before
        /// iterating.
        /// </summary>
        [JsonProperty("LP")]
        public List<AppApiLoyaltyProgram> LoyaltyPrograms { get; set; }

        [JsonProperty("O")]
        public List<AppApiOffer> Offers { get; set; }

        [JsonProperty("ME")]
        public List<AppApiMessage> Messages { get; set; }

        [JsonProperty("M")]
        public List<AppApiMenu> Menus { get; set; }

        [JsonProperty("TRIV")]
        public bool TopRightIconVisible { get; set; }

        [JsonProperty("PAF")]
        public string PrimaryAppFont { get; set; }

        [JsonProperty("PAFF")]
        public string PrimaryAppFontFilename { get; set; }

        [JsonProperty("SAF")]
        public string SecondaryAppFont { get; set; }

        [JsonProperty("SAFF")]
        public string SecondaryAppFontFilename { get; set; }

        [JsonProperty("UM")]
        public bool UsesMessaging { get; set; }

        [JsonProperty("AV")]
        public bool AlertsVisible { get; set; }

        /// <summary>
        /// Defaults to 0 when absent and is independent of the AlertsVisible flag.
        /// </summary>
        [JsonProperty("AC")]
        public int AlertsCount { get; set; }
    }

}
