/*
 * Request body carrying the unique ID of an app to add, set by the constructor.
 */
using System;

namespace MobileApps.Common.Models.ContainerApp
{
    public class AddUserAppApiRequest
    {
        public Guid AppUniqueID { get; set; }

        public AddUserAppApiRequest (Guid appUniqueID)
        {
            AppUniqueID = appUniqueID;
        }
    }
}
