/*
 * Empty ContentView subclass with no members beyond ContentView.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace PRILALIN.Mobile.Platform.Controls
{
    public class KeyboardView : ContentView
    {
        public KeyboardView()
        {
        }
    }
}
