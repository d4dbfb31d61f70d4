/*
 * Lists barcode type identifiers; Article is the only member and has value zero.
 */
namespace PRILALIN.Mobile.Platform.Scanner.Common
{
    public enum BarcodeTypeId
    {
        Article,
    }
}
