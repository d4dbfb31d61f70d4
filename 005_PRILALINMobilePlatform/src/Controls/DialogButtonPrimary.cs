using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    /// <summary>
    /// Accept button of a dialog.
    /// </summary>
    public class DialogButtonPrimary : Button
    {
    }
}
