/*
 * Adds nothing to Coordinates; it is that type under another name.
 */
namespace MobileApps.Common.Models.Maps
{
    public class StartLocation2 : Coordinates
    {
    }
}
