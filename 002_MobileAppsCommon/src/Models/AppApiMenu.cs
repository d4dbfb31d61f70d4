/*
 * Groups a keyed menu with its list of menu items, serialized under short JSON keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApps.Common.Models
{
    public class AppApiMenu
    {
        [JsonProperty("K")]
        public string Key { get; set; }

        [JsonProperty("MI")]
        public List<AppApiMenuItem> MenuItems { get; set; }
    }
}
