using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    /// <summary>
    /// Cancel button of a dialog.
    /// </summary>
    public class DialogButtonSecondary : Button
    {
    }
}
