/*
 * Wraps a page list under the key Pages, along with the base errors.
 */
using System.Collections.Generic;

namespace MobileApps.Common.Models.Response
{
    public class GetPagesAppApiResponse : AppResponseBase
    {
        public List<AppApiPage> Pages { get; set; }
    }
}
