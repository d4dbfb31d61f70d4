/*
 * Adds NewCount, sent under its own name and 0 when absent.
 */
namespace MobileApps.Common.Models.Response
{
    public class UpdateNotificationCountResponse : AppResponseBase
    {
        public int NewCount { get; set; }
    }
}
