using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace PRILALIN.Mobile.FontAwesome
{
    /// <summary>
    /// Parses icon class strings such as "fas fa-user" and maps icon names to their Font Awesome
    /// glyphs. The tables hold only the icons this code uses.
    /// </summary>
    public static class FontAweSomeSupport
    {
        /// <summary>
        /// Group 1 is the style prefix, group 2 the icon name, group 3 any further classes.
        /// </summary>
        public static readonly Regex ParseFontAwesome = new Regex(@"^\s*(fa|far|fas|fal|fab)\s+fa-([a-z0-9-]+)(\s.*)?$");

        /// <summary>
        /// Font Awesome 4 glyphs by icon name.
        /// </summary>
        public static readonly IDictionary<string, string> Fa4Icons = new Dictionary<string, string>
        {
            { "user", "\uf007" },
        };

        /// <summary>
        /// Font Awesome 5 glyphs by icon name, shared by the Regular, Solid, Light and Brands fonts.
        /// </summary>
        public static readonly IDictionary<string, string> Fa5Icons = new Dictionary<string, string>
        {
            { "building", "\uf1ad" },
            { "check-circle", "\uf058" },
            { "cog", "\uf013" },
            { "edit", "\uf044" },
            { "facebook", "\uf09a" },
            { "hourglass-half", "\uf252" },
            { "info-circle", "\uf05a" },
            { "lightbulb", "\uf0eb" },
            { "lightbulb-on", "\uf672" },
            { "link", "\uf0c1" },
            { "map-marker", "\uf041" },
            { "stack-overflow", "\uf16c" },
            { "tag", "\uf02b" },
            { "tags", "\uf02c" },
            { "user", "\uf007" },
        };

        /// <summary>
        /// The font family for a prefix: the bundled font file on Android, the font name elsewhere.
        /// </summary>
        public static string GetFont(string prefix)
        {
            switch (prefix)
            {
                case "fa":
                    return Device.RuntimePlatform == Device.Android ? "fontawesome-webfont.ttf#FontAwesome" : "FontAwesome";
                case "far":
                    return Device.RuntimePlatform == Device.Android ? "fa-regular-400.ttf#Font Awesome 5 Free Regular" : "FontAwesome5Free-Regular";
                case "fal":
                    return Device.RuntimePlatform == Device.Android ? "fa-light-300.ttf#Font Awesome 5 Pro Light" : "FontAwesome5Pro-Light";
                case "fab":
                    return Device.RuntimePlatform == Device.Android ? "fa-brands-400.ttf#Font Awesome 5 Brands Regular" : "FontAwesome5Brands-Regular";
                default:
                    return Device.RuntimePlatform == Device.Android ? "fa-solid-900.ttf#Font Awesome 5 Free Solid" : "FontAwesome5Free-Solid";
            }
        }
    }
}
