/*
 * Toggles notifications for one app; the constructor sets only the ID, so Enabled defaults to
 * false.
 */
using System;

namespace MobileApps.Common.Models.ContainerApp
{
    public class UpdateNotificationsUserAppApiRequest
    {
        public Guid AppUniqueID { get; set; }
        public bool Enabled { get; set; }

        public UpdateNotificationsUserAppApiRequest (Guid appUniqueID)
        {
            AppUniqueID = appUniqueID;
        }
    }
}
