using System.Resources;
using Xamarin.Forms;

namespace MobileApps.Localization
{
    /// <summary>
    /// Application base that knows the app's texts. They come from Resources/AppResources.resx
    /// (plain English); keys are case-sensitive.
    /// </summary>
    public abstract class LocalizedApplication : Application
    {
        internal static readonly ResourceManager Texts =
            new ResourceManager("MobileApps.Localization.Resources.AppResources", typeof(LocalizedApplication).Assembly);

        /// <summary>The text stored under key, or null when there is none (callers fall back on null).</summary>
        public string Localize(string key)
        {
            return Texts.GetString(key);
        }
    }
}
