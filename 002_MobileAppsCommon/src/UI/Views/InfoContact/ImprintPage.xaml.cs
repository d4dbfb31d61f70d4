/*
 * Compiled XAML page code-behind that hands the ImprintViewModel type to its base page
 * constructor, then loads its markup.
 */
using MobileApps.Common.UI.ViewModels.InfoContact;
using MobileApps.Common.UIBase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.InfoContact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImprintPage : BaseContentPage
    {
        public ImprintPage() : base(typeof(ImprintViewModel))
        {
            // Builds the XAML-declared controls, after the base constructor has run.
            InitializeComponent();
        }
    }
}
