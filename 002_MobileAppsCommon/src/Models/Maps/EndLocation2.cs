/*
 * Adds nothing to Coordinates; it is that type under another name.
 */
namespace MobileApps.Common.Models.Maps
{
    public class EndLocation2 : Coordinates
    {
    }
}
