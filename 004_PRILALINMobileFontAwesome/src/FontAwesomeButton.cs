/*
 * Button whose Text setter lowercases the value and matches it against a shared regex. A known
 * prefix and icon key replace the text with the glyph from one of two icon tables and the font
 * GetFont gives for that prefix. Anything else shows as plain text in the default font. The button
 * stays hidden until Text is first assigned.
 */
using System.Text.RegularExpressions;
using static PRILALIN.Mobile.FontAwesome.FontAweSomeSupport;
using Xamarin.Forms;

namespace PRILALIN.Mobile.FontAwesome
{
    public class FontAwesomeButton : Button
    {

        public FontAwesomeButton()
        {
            this.VerticalOptions = LayoutOptions.Center;
            this.ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 0);

            this.WidthRequest = 50;

            // Remove All Control Styles
            this.CornerRadius = 0;
            this.BorderWidth = 0;

            // Hidden until Text is first set; the setter makes it visible on every path, including
            // null.
            this.IsVisible = false;
        }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(FontAwesomeButton),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, value, newValue) =>
                {
                    // Bound values and values passed to SetValue go through the Text setter below,
                    // so they are parsed too; then the Text change is announced.
                    if (bindable is FontAwesomeButton)
                    {
                        ((FontAwesomeButton)bindable).Text = (string)newValue;
                        ((FontAwesomeButton)bindable).OnPropertyChanged("Text");
                    }
                });

        /// <summary>
        /// Declared with new rather than override, so setting Text through a Button-typed reference
        /// skips this parsing.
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
                        switch (fas.Groups[1].Value)
                        {
                            // Group 1 equal to "fa" selects Fa4Icons, and any other prefix, such
                            // as "fas", selects Fa5Icons. A key missing from the chosen table
                            // breaks out to the plain-text path.
                            case "fa":
                                if (Fa4Icons.ContainsKey(fas.Groups[2].Value))
                                {
                                    base.Text = Fa4Icons[fas.Groups[2].Value];
                                    base.FontFamily = FontAweSomeSupport.GetFont(fas.Groups[1].Value);
                                    base.IsVisible = true;
                                    return;
                                }
                                break;
                            default:
                                if (Fa5Icons.ContainsKey(fas.Groups[2].Value))
                                {
                                    base.Text = Fa5Icons[fas.Groups[2].Value];
                                    base.FontFamily = FontAweSomeSupport.GetFont(fas.Groups[1].Value);
                                    base.IsVisible = true;
                                    return;
                                }
                                break;

                        }
                    }
                }
                // The above checks have fallen through. So this is a regular label
                base.FontFamily = null; ;
                // FontFamily is cleared first so an icon font left by an earlier value does not
                // carry over.
                base.Text = value;
                base.IsVisible = true;
            }
        }
    }
}
