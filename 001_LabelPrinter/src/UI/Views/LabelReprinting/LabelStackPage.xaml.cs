/*
 * Xamarin.Forms page that hands the LabelStackViewModel type and the mobile settings to
 * BaseContentPage, then builds its XAML layout.
 */
using LabelPrinter.UI.ViewModels.LabelReprinting;
using MobileApps.Common.UIBase;
using PRILALIN.HSM.Mobile.Shared.Models;
using Xamarin.Forms.Xaml;

namespace LabelPrinter.UI.Views.LabelReprinting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelStackPage : BaseContentPage
    {
        public LabelStackPage(DtoMobileSettings mobileSettings) : base(typeof(LabelStackViewModel), mobileSettings)
        {
            // Builds the controls from the XAML compiled at build time.
            InitializeComponent();
        }
    }
}
