/*
 * The base of every API response: it holds a list of error codes, and Success is derived from that
 * list, true only when it is empty.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace MobileApps.Common.Models.Response
{
    public class AppResponseBase
    {
        [JsonProperty(PropertyName = "S")]
        public bool Success
        {
            get
            {
                // Requires Errors to be non-null when read.
                return !Errors.Any();
            }
        }

        [JsonProperty(PropertyName = "E")]
        public List<SharedMobileHelper.ErrorCode> Errors { get; set; }

        public AppResponseBase()
        {
            Errors = new List<SharedMobileHelper.ErrorCode>();
        }
    }
}
