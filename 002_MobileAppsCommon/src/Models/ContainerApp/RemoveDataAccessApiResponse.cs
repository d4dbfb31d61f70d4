/*
 * Adds no fields; the reply carries only what the response base holds.
 */
using MobileApps.Common.Models.Response;

namespace MobileApps.Common.Models.ContainerApp
{
    public class RemoveDataAccessApiResponse : AppResponseBase
    {
    }
}
