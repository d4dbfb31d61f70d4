using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform
{
    /// <summary>
    /// Button with no background, only its text (see the Android ButtonTransparentRenderer).
    /// </summary>
    public class ButtonTransparent : Button
    {
    }
}
