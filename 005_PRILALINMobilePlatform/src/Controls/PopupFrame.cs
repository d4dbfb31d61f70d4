using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    /// <summary>
    /// Frame holding a popup's body, centred on the page with a margin around it.
    /// </summary>
    public class PopupFrame : Frame
    {
        public PopupFrame()
        {
            VerticalOptions = LayoutOptions.Center;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Margin = new Thickness(20);
            Padding = 0;
            HasShadow = true;
        }
    }
}
