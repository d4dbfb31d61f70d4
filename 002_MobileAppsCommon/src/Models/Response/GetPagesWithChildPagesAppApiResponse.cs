/*
 * Has the same shape as the plain pages response; any nesting comes from each page's ChildPages.
 */
using System.Collections.Generic;

namespace MobileApps.Common.Models.Response
{
    public class GetPagesWithChildPagesAppApiResponse: AppResponseBase
    {
        public List<AppApiPage> Pages { get; set; }
    }
}
