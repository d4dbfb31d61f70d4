/*
 * Registers an entry renderer for ExtendedEntry that draws a border chosen by its HasBorder and
 * BorderStyle properties. When the element changes, it stores the control's first background, sets
 * a light gray hint color and applies the border. Later HasBorder changes reapply the border
 * without calling the base handler. BackgroundColor changes are set directly on the native control
 * after the base has handled them. SetBorder falls back to the stored background, tinted with the
 * text color, whenever no custom border applies.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(PRILALIN.Mobile.Platform.Controls.ExtendedEntry), typeof(PRILALIN.Mobile.Platform.Droid.CustomRenderer.ExtendedEntryRenderer))]

namespace PRILALIN.Mobile.Platform.Droid.CustomRenderer
{
    using System;
    using System.ComponentModel;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Graphics.Drawables.Shapes;
    using PRILALIN.Mobile.Platform.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using PorterDuff = Android.Graphics.PorterDuff;

    public class ExtendedEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// The control's background as it was at the first element change, kept so SetBorder can
        /// restore it after a custom border drawable has replaced it.
        /// </summary>
        private Drawable originalBackground;

        public ExtendedEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // A detached or recycled renderer has no element left to apply the border to.
            if (e.NewElement == null)
                return;

            var view = (ExtendedEntry)this.Element;

            // Captured only once, so a later element change does not store the custom border
            // drawable as if it were the original.
            if (this.originalBackground == null)
            {
                this.originalBackground = this.Control.Background;
            }

            this.Control.SetHintTextColor(Android.Graphics.Color.ParseColor("#d3d3d3"));

            this.SetBorder(view);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = (ExtendedEntry)this.Element;

            if (e.PropertyName == ExtendedEntry.HasBorderProperty.PropertyName)
            {
                this.SetBorder(view);
            }
            else
            {
                base.OnElementPropertyChanged(sender, e);
                if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
                {
                    // Setting a plain color replaces whatever background the border logic set, so
                    // any border drawable is gone until SetBorder runs again.
                    this.Control.SetBackgroundColor(view.BackgroundColor.ToAndroid());
                }
            }
        }

        private void SetBorder(ExtendedEntry view)
        {
            // BorderStyle.Default counts as no custom border: when HasBorder is true and the style
            // is Default, the stored original background is used.
            if (view.HasBorder && view.BorderStyle != BorderStyle.Default)
            {
                var border = new ShapeDrawable(new RectShape());

                switch (view.BorderStyle)
                {
                    case BorderStyle.None:
                        // None still installs a border drawable, but at alpha 0 it draws nothing,
                        // so the entry shows no background at all.
                        border.SetAlpha(0);
                        break;
                    case BorderStyle.Rounded:
                        // Stroke style paints only the outline of the rectangle, 5 pixels wide in
                        // black, instead of filling it.
                        border.Paint.SetStyle(Paint.Style.Stroke);
                        border.Paint.Color = Android.Graphics.Color.Black;
                        border.Paint.StrokeWidth = 5;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                this.Control.SetBackgroundDrawable(border);
            }
            else
            {
                // SrcIn keeps the drawable's shape but replaces its colors with the text color;
                // when TextColor is default, the drawable is left untinted.
                if (!view.TextColor.IsDefault)
                {
                    this.originalBackground.SetColorFilter(
                        view.TextColor.ToAndroid(),
                        PorterDuff.Mode.SrcIn);
                }

                this.Control.SetBackground(this.originalBackground);
            }
        }
    }
}
