/*
 * Registers a picker renderer for ExtendedPicker, built on the AppCompat picker renderer, that
 * applies a border from HasBorder and BorderStyle and a text alignment from TextAligment. When the
 * element changes, it stores the control's first background, sets a light gray hint color, then
 * applies the border and the alignment. Afterwards, changes to HasBorder or TextAligment reapply
 * only that setting and skip the base handler. BackgroundColor changes are set directly on the
 * native control after the base has handled them. Unlike the entry renderer, any BorderStyle here
 * draws a custom border whenever HasBorder is true.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(PRILALIN.Mobile.Platform.Controls.ExtendedPicker), typeof(PRILALIN.Mobile.Platform.Droid.CustomRenderer.ExtendedPickerRenderer))]

namespace PRILALIN.Mobile.Platform.Droid.CustomRenderer
{
    using System;
    using System.ComponentModel;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Graphics.Drawables.Shapes;
    using Android.Views;
    using PRILALIN.Mobile.Platform.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using PickerRenderer = Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer;
    using PorterDuff = Android.Graphics.PorterDuff;
    using TextAlignment = PRILALIN.Mobile.Platform.Controls.TextAlignment;

    public class ExtendedPickerRenderer : PickerRenderer
    {
        /// <summary>
        /// First background seen on the control, restored by SetBorder whenever HasBorder is false.
        /// </summary>
        private Drawable originalBackground;

        public ExtendedPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // A detached or recycled renderer has no element left to apply the border to.
            if (e.NewElement == null)
                return;

            var view = (ExtendedPicker)this.Element;

            // Stored only once, so a re-run after a border was drawn does not keep the border
            // drawable as the original.
            if (this.originalBackground == null)
            {
                this.originalBackground = this.Control.Background;
            }

            this.Control.SetHintTextColor(Android.Graphics.Color.ParseColor("#d3d3d3"));

            this.SetBorder(view);
            this.SetTextAlignment(view);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = (ExtendedPicker)this.Element;

            if (e.PropertyName == ExtendedPicker.HasBorderProperty.PropertyName)
            {
                this.SetBorder(view);
            }
            else if (e.PropertyName == ExtendedPicker.TextAligmentProperty.PropertyName)
            {
                this.SetTextAlignment(view);
            }
            else
            {
                base.OnElementPropertyChanged(sender, e);
                if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
                {
                    this.Control.SetBackgroundColor(view.BackgroundColor.ToAndroid());
                }
            }
        }

        private void SetBorder(ExtendedPicker view)
        {
            if (view.HasBorder)
            {
                var border = new ShapeDrawable(new RectShape());

                switch (view.BorderStyle)
                {
                    // At alpha 0 the border drawable draws nothing, leaving the picker without a
                    // visible background.
                    case BorderStyle.None:
                        border.SetAlpha(0);
                        border.Paint.Color = Android.Graphics.Color.Black;
                        border.Paint.StrokeWidth = 5;
                        break;
                    // Default leaves the paint in its fill style, so the whole rectangle is filled
                    // black rather than outlined.
                    case BorderStyle.Default:
                        border.Paint.Color = Android.Graphics.Color.Black;
                        border.Paint.StrokeWidth = 5;
                        break;
                    case BorderStyle.Rounded:
                        border.Paint.Color = Android.Graphics.Color.Black;
                        border.Paint.StrokeWidth = 5;
                        // Stroke style limits drawing to a 5 pixel black outline of the rectangle.
                        border.Paint.SetStyle(Paint.Style.Stroke);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                this.Control.SetBackgroundDrawable(border);
            }
            else
            {
                // SrcIn recolors the stored background with the text color; the filter stays on
                // that drawable, so it also applies to every later restore.
                if (!view.TextColor.IsDefault)
                {
                    this.originalBackground.SetColorFilter(
                        view.TextColor.ToAndroid(),
                        PorterDuff.Mode.SrcIn);
                }

                this.Control.SetBackground(this.originalBackground);
            }
        }

        private void SetTextAlignment(ExtendedPicker view)
        {
            // Assigning Gravity replaces the control's whole gravity, so any vertical gravity set
            // earlier is dropped; values other than Left, Center and Right leave gravity
            // unchanged.
            switch (view.TextAligment)
            {
                case TextAlignment.Left:
                    this.Control.Gravity = GravityFlags.Left;
                    break;
                case TextAlignment.Center:
                    this.Control.Gravity = GravityFlags.Center;
                    break;
                case TextAlignment.Right:
                    this.Control.Gravity = GravityFlags.Right;
                    break;
                default:
                    break;
            }
        }
    }
}
