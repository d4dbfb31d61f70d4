/*
 * Registers one renderer for both ButtonPrimary and ButtonSecondary. It swaps the native button
 * background for a flat rectangle filled with the element's BackgroundColor;
 * ButtonTransparentRenderer builds on this setup.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(PRILALIN.Mobile.Platform.ButtonPrimary), typeof(PRILALIN.Mobile.Platform.Droid.CustomRenderer.RvButtonRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(PRILALIN.Mobile.Platform.ButtonSecondary), typeof(PRILALIN.Mobile.Platform.Droid.CustomRenderer.RvButtonRenderer))]

namespace PRILALIN.Mobile.Platform.Droid.CustomRenderer
{
    using Android.Content;
    using Android.Graphics.Drawables;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    public class RvButtonRenderer : ButtonRenderer
    {
        public RvButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (this.Control != null)
            {
                var gd = new GradientDrawable();
                gd.SetShape(ShapeType.Rectangle);
                gd.SetColor(this.Element.BackgroundColor.ToAndroid());
                // A zero stroke width means no border line is drawn even though BorderColor is
                // passed, and a zero corner radius keeps the corners square.
                gd.SetStroke(0, this.Element.BorderColor.ToAndroid());
                gd.SetCornerRadius(0);
                this.Control?.SetBackground(gd);
            }
        }
    }
}
