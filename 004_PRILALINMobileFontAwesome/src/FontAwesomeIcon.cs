/*
 * Label that parses Text the same way as the button: a known prefix and icon key become the mapped
 * glyph and that prefix's font, otherwise the raw text shows in the default font. Unlike the
 * button, it is never hidden and only centers its text vertically.
 */
using System.Text.RegularExpressions;
using static PRILALIN.Mobile.FontAwesome.FontAweSomeSupport;
using Xamarin.Forms;

namespace PRILALIN.Mobile.FontAwesome
{
    public class FontAwesomeIcon : Label
    {

        public FontAwesomeIcon()
        {
            this.VerticalTextAlignment = TextAlignment.Center;
        }


        public static readonly BindableProperty TextProperty =
        BindableProperty.Create("Text", typeof(string), typeof(FontAwesomeIcon),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, value, newValue) =>
            {
                // Bound values and values passed to SetValue go through the parsing setter, then
                // the Text change is announced.
                if (bindable is FontAwesomeIcon)
                {
                    ((FontAwesomeIcon)bindable).Text = (string)newValue;
                    ((FontAwesomeIcon)bindable).OnPropertyChanged("Text");
                }
            });


        /// <summary>
        /// Declared with new, so setting Label.Text through a base-typed reference bypasses
        /// parsing.
        /// </summary>
        public new string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // Stored first, so the getter and two-way bindings see the value set here too.
                SetValue(TextProperty, value);
                if (value != null)
                {
                    Match fas = ParseFontAwesome.Match(value.ToLower());

                    // Ensure there are four capture groups to parse.
                    if (fas.Success && fas.Groups.Count == 4)
                    {
                        // Groups[1] is the prefix and Groups[2] the icon key; a Groups.Count of 4
                        // means the whole match plus three captures.
                        switch (fas.Groups[1].Value)
                        {
                            case "fa":
                                if (Fa4Icons.ContainsKey(fas.Groups[2].Value))
                                {
                                    base.Text = Fa4Icons[fas.Groups[2].Value];
                                    base.FontFamily = FontAweSomeSupport.GetFont(fas.Groups[1].Value);
                                    return;
                                }
                                break;
                            default:
                                if (Fa5Icons.ContainsKey(fas.Groups[2].Value))
                                {
                                    base.Text = Fa5Icons[fas.Groups[2].Value];
                                    base.FontFamily = FontAweSomeSupport.GetFont(fas.Groups[1].Value);
                                    return;
                                }
                                break;
                        }
                    }
                }

                // The above checks have fallen through. So this is a regular label
                base.FontFamily = null;
                // FontFamily was just reset, so an earlier icon font does not carry over; null
                // values and unmatched values both end here.
                base.Text = value;
            }
        }

    }
}
