using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform
{
    /// <summary>
    /// Main action button; the look comes from the app's styles and the platform renderer.
    /// </summary>
    public class ButtonPrimary : Button
    {
    }
}
