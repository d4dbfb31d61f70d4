/*
 * Entry subclass that adds three bindable properties: HasBorder, TextAligment and BorderStyle.
 * This class never reads them itself; they only hold values in the bindable-property system. On
 * iOS the constructor also makes the background white.
 */
using PRILALIN.Mobile.Platform;
using System;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    public class ExtendedEntry : Entry
    {
        public ExtendedEntry()
        {
            // The check compares against the literal platform name, so only iOS gets the white
            // background and other platforms keep the Entry default.
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                this.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// Defaults to true and binds two-way, so a bound source property follows changes made on
        /// the control.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
       BindableProperty.Create("HasBorder", typeof(bool), typeof(ExtendedEntry), true, BindingMode.TwoWay);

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

        /// <summary>
        /// The default is fixed once, when the static field is initialized: None on Android and
        /// Rect on every other platform.
        /// </summary>
        public static readonly BindableProperty BorderStyleProperty =
       BindableProperty.Create("BorderStyle", typeof(BorderStyle), typeof(ExtendedEntry), Device.RuntimePlatform == Device.Android ? BorderStyle.None : BorderStyle.Rect, BindingMode.TwoWay);


        public BorderStyle BorderStyle
        {
            get { return (BorderStyle)GetValue(BorderStyleProperty); }
            set { SetValue(BorderStyleProperty, value); }
        }
    }
}
