/*
 * A request type with no data; it serializes to an empty JSON object.
 */
namespace MobileApps.Common.Models.Request
{
    public class GetDashboardAppApiRequest
    {


        public GetDashboardAppApiRequest()
        {
        }

    }
}
