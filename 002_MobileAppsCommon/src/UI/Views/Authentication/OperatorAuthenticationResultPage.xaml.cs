/*
 * A Xamarin.Forms page built from compiled XAML that hands its base class the
 * OperatorAuthenticationResultViewModel type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApps.Common.UI.ViewModels.Authentication;

namespace MobileApps.Common.UI.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OperatorAuthenticationResultPage : UIBase.BaseContentPage
    {
        public OperatorAuthenticationResultPage() : base(typeof(OperatorAuthenticationResultViewModel))
        {
            // Builds the controls declared in this page's XAML markup.
            InitializeComponent();
        }
    }
}
