/*
 * Carries one tile id, which is serialized under its own name TileUid.
 */
using System;

namespace MobileApps.Common.Models.Request
{
    public class GetPageAppApiRequest
    {
        public Guid TileUid { get; set; }

        public GetPageAppApiRequest(Guid tileUid)
        {
            TileUid = tileUid;
        }
    }
}
