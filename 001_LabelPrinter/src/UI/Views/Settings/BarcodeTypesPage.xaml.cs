/*
 * Code-behind for the barcode-types settings page; it passes BarcodeTypesViewModel's type to its
 * base page, and the XamlCompilation attribute makes its XAML compile at build time.
 */
using LabelPrinter.Settings;
using LabelPrinter.UI.ViewModels.Settings;
using MobileApps.Common.UIBase;
using MobileApps.Localization;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace LabelPrinter.UI.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarcodeTypesPage : BaseContentPage
    {
        public BarcodeTypesPage()
            : base(typeof(BarcodeTypesViewModel))
        {
            // The controls declared in XAML exist only after this call.
            InitializeComponent();
        }
    }
}
