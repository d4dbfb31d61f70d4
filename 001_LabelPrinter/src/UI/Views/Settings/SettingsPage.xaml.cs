/*
 * Settings page view whose constructor hands the SettingsViewModel type to BaseContentPage, then
 * builds its XAML-compiled layout.
 */
using MobileApps.Common.UIBase;
using LabelPrinter.UI.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LabelPrinter.UI.Views.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : BaseContentPage
	{
        #region Constructors

        /// <summary>
        /// Default Constructor: Loads the settings page.
        /// </summary>
        public SettingsPage() : base(typeof(SettingsViewModel))
		{
			// Creates the controls declared in XAML; C# runs the base constructor first, so it has
			// already received the view model type.
			InitializeComponent ();
		}

		#endregion Constructors
	}
}
