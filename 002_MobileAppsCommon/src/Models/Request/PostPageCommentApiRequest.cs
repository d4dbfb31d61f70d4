/*
 * Carries the page id, member id and comment text under lower-case keys; with no constructor, an
 * unset Guid stays Guid.Empty.
 */
using System;

using Newtonsoft.Json;


namespace MobileApps.Common.Models.Request
{
    public class PostPageCommentApiRequest
    {
        [JsonProperty("puid")]
        public Guid PageUniqueID { get; set; }

        [JsonProperty("muid")]
        public Guid MemberUniqueID { get; set; }

        [JsonProperty("c")]
        public string Comment { get; set; }
    }
}
