/*
 * Carries one tile id; with no JsonProperty, its JSON key is the name TileUid.
 */
using System;

namespace MobileApps.Common.Models.Request
{
    public class GetChildTileAppApiRequest
    {
        public Guid TileUid { get; set; }

        public GetChildTileAppApiRequest(Guid tileUid)
        {
            TileUid = tileUid;
        }
    }
}
