/*
 * Dashboard payload of a global notification count and a list of app strings;
 * ContainerDashboardApp holds a single application key, also under a short JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class ContainerDashboard
    {
        [JsonProperty(PropertyName = "GNC")]
        public int GlobalNotificationCount { get; set; }

        [JsonProperty(PropertyName = "A")]
        public List<string> Apps { get; set; }
    }

    public class ContainerDashboardApp
    {
        [JsonProperty(PropertyName = "AK")]
        public string ApplicationKey { get; set; }
    }
}
