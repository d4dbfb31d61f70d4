using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    /// <summary>
    /// Frame that acts as a button: it carries a TapGestureRecognizer from the start, and callers
    /// set that recognizer's Command.
    /// </summary>
    public class CustomButton : Frame
    {
        public CustomButton()
        {
            GestureRecognizers.Add(new TapGestureRecognizer());
        }
    }
}
