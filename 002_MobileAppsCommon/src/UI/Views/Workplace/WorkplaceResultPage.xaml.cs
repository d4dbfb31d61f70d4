/*
 * Compiled XAML page whose constructor hands the workplace result view model type to its base
 * page, then builds its markup.
 */
using MobileApps.Common.UI.ViewModels.Workplace;
using MobileApps.Common.UIBase;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.Workplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkplaceResultPage : BaseContentPage
    {
        public WorkplaceResultPage() : base(typeof(WorkplaceResultViewModel))
        {
            // Loads the page's compiled XAML controls.
            InitializeComponent();
        }
    }
}
