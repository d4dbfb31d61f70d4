/*
 * Resolves Text as a resource key for XAML. It goes through the current LocalizedApplication when
 * there is one, otherwise straight to its shared ResourceManager. A key with no entry gives null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApps.Localization
{
    /// <summary>
    /// XAML text lookup: {localization:Translate Text=Key} or {localization:Translate Key}.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        /// <summary>
        /// Text must be set, since ResourceManager.GetString throws on a null key.
        /// </summary>
        public string ProvideValue(IServiceProvider serviceProvider)
        {
            return Application.Current is LocalizedApplication app ? app.Localize(Text) : LocalizedApplication.Texts.GetString(Text);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
