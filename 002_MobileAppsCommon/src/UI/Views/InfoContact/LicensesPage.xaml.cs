/*
 * A Xamarin.Forms page that passes the LicensesViewModel type to its base page, then loads its
 * compiled XAML layout.
 */
using MobileApps.Common.UI.ViewModels.InfoContact;
using MobileApps.Common.UIBase;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.InfoContact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LicensesPage : BaseContentPage
    {
        public LicensesPage() : base(typeof(LicensesViewModel)) 
        {
            // Runs after the base constructor has received the view model type.
            InitializeComponent();
        }
    }
}
