/*
 * Compiled XAML page that passes its view model type to the base page, then loads its markup.
 */
using MobileApps.Common.UI.ViewModels.Authentication;
using MobileApps.Common.UIBase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OperatorAuthenticationPage : BaseContentPage
    {
        public OperatorAuthenticationPage() : base(typeof(OperatorAuthenticationViewModel))
        {
            // Without this call, the controls declared in the XAML are never created.
            InitializeComponent();
        }
    }
}
