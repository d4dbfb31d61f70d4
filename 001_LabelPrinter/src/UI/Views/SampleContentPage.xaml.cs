/*
 * Code-behind for a compiled-XAML page that passes SampleContentViewModel's type to its base page
 * and then builds its layout.
 */
using LabelPrinter.UI.ViewModels;
using MobileApps.Common.UIBase;
using MobileApps.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LabelPrinter.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SampleContentPage : BaseContentPage
    {
        public SampleContentPage() : base(typeof(SampleContentViewModel))
        {
            InitializeComponent();
        }
    }
}
