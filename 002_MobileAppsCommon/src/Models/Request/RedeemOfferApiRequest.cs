/*
 * Carries one link string, set by the constructor and sent under its name QRLinkUrl.
 */
namespace MobileApps.Common.Models.Request
{
    public class RedeemOfferApiRequest
    {
        public string QRLinkUrl { get; set; }

        public RedeemOfferApiRequest(string qrLinkUrl)
        {
            QRLinkUrl = qrLinkUrl;
        }
    }
}
