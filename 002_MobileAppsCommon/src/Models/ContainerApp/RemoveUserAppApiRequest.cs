/*
 * Request body with the unique ID of an app to remove, set by the constructor.
 */
using System;

namespace MobileApps.Common.Models.ContainerApp
{
    public class RemoveUserAppApiRequest
    {
        public Guid AppUniqueID { get; set; }

        public RemoveUserAppApiRequest (Guid appUniqueID)
        {
            AppUniqueID = appUniqueID;
        }
    }
}
