/*
 * Carries an id and a read flag; both use their property names as JSON keys because no attribute
 * renames them.
 */
using System;

namespace MobileApps.Common.Models.Request
{
    public class MarkMessageAsReadApiRequest
    {
        public Guid UniqueID { get; set; }

        public bool HasRead { get; set; }

        public MarkMessageAsReadApiRequest(Guid uniqueID, bool hasRead)
        {
            UniqueID = uniqueID;
            HasRead = hasRead;
        }
    }
}
