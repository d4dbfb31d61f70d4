/*
 * Code-behind for a Xamarin.Forms page that compiles its XAML and hands the
 * ManualProvisioningViewModel type to the BaseContentPage constructor.
 */
using MobileApps.Common.UI.ViewModels.Provisioning;
using MobileApps.Common.UIBase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualProvisioningPage : BaseContentPage
    {
        public ManualProvisioningPage() : base(typeof(ManualProvisioningViewModel))
        {
            // Builds the page's controls from its compiled XAML layout.
            InitializeComponent();
        }
    }
}
