/*
 * Request sent after scanning a loyalty QR code, carrying the scanned link, the program ID and a
 * location string, all set by the constructor. With no JsonProperty attributes, the property names
 * are the JSON keys.
 */
using System;

namespace MobileApps.Common.Models.Loyalty
{
    public class ScanLoyaltyCodeApiRequest
    {
        public string QRLinkUrl {
            get;
            set;
        }

        public Guid LoyaltyProgramUniqueID {
            get;
            set;
        }

        public string LatLng {
            get;
            set;
        }

        public ScanLoyaltyCodeApiRequest (string qrLinkUrl, Guid loyaltyProgramUniqueID, string latLng)
        {
            QRLinkUrl = qrLinkUrl;
            LoyaltyProgramUniqueID = loyaltyProgramUniqueID;
            LatLng = latLng;
        }
    }
}
