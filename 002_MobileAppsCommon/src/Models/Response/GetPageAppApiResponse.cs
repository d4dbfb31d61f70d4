/*
 * Wraps one page, sent under its name Page, along with the base errors.
 */
namespace MobileApps.Common.Models.Response
{
    public class GetPageAppApiResponse : AppResponseBase
    {
        public AppApiPage Page { get; set; }
    }
}
