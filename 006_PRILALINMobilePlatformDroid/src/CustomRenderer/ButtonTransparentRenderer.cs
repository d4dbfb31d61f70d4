/*
 * Registers a renderer for ButtonTransparent that reuses the flat rectangular background setup of
 * RvButtonRenderer. It then replaces that background with a transparent one and turns off the
 * Android upper-casing of button text.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(PRILALIN.Mobile.Platform.ButtonTransparent), typeof(PRILALIN.Mobile.Platform.Droid.CustomRenderer.ButtonTransparentRenderer))]

namespace PRILALIN.Mobile.Platform.Droid.CustomRenderer
{
    using Android.Content;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    public class ButtonTransparentRenderer : RvButtonRenderer
    {
        public ButtonTransparentRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            // Runs after the base call so that the transparent color overwrites the gradient
            // background the base renderer has just set.
            this.Control?.SetBackgroundColor(Android.Graphics.Color.Transparent);
            this.Control?.SetAllCaps(false);
        }
    }
}
