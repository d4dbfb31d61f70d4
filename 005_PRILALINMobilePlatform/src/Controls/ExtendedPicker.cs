/*
 * Picker subclass with the same three bindable properties as ExtendedEntry: HasBorder,
 * TextAligment and BorderStyle. Here HasBorder defaults to false and BorderStyle to Rect on every
 * platform. Only on iOS does the constructor turn the border on, make the background white and
 * request a fixed height.
 */
using System;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    public class ExtendedPicker : Picker
    {
        public ExtendedPicker()
        {
            // On non-iOS platforms it returns at once, leaving HasBorder false, the default
            // background and no height request.
            if (!Device.RuntimePlatform.Equals("iOS"))
            {
                return;
            }

            HasBorder = true;
            this.BackgroundColor = Color.White;
            // Asks for 40 units of height on iOS; layout may still override a request.
            this.HeightRequest = 40;
        }

        /// <summary>
        /// Defaults to false, so only the iOS constructor path sets it to true.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
    BindableProperty.Create("HasBorder", typeof(bool), typeof(ExtendedEntry), false, BindingMode.TwoWay);

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }


        public static readonly BindableProperty TextAligmentProperty =
       BindableProperty.Create("TextAligment", typeof(TextAlignment), typeof(ExtendedEntry), TextAlignment.Left, BindingMode.TwoWay);

        public TextAlignment TextAligment
        {
            get { return (TextAlignment)GetValue(TextAligmentProperty); }
            set { SetValue(TextAligmentProperty, value); }
        }

        public static readonly BindableProperty BorderStyleProperty =
       BindableProperty.Create("BorderStyle", typeof(BorderStyle), typeof(ExtendedEntry), BorderStyle.Rect, BindingMode.TwoWay);


        public BorderStyle BorderStyle
        {
            get { return (BorderStyle)GetValue(BorderStyleProperty); }
            set { SetValue(BorderStyleProperty, value); }
        }
    }
}
