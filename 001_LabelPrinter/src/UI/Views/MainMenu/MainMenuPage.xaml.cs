/*
 * Main menu page: builds its layout from compiled XAML and passes its view model type and start-up
 * flag to the base page.
 */
using LabelPrinter.UI.ViewModels.MainMenu;
using MobileApps.Common.UIBase;
using Xamarin.Forms.Xaml;

namespace LabelPrinter.UI.Views.MainMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MainMenuPage : BaseContentPage
    {
        /// <summary>
        /// Callers that omit the flag get false.
        /// </summary>
        public MainMenuPage(bool checkLabelStackAfterStart = false) : base(typeof(MainMenuViewModel), checkLabelStackAfterStart)
        {
            InitializeComponent();
        }
    }
}
