/*
 * Settings page that passes its base page the WorkFlowViewModel type with no constructor
 * arguments, then builds its XAML.
 */
namespace LabelPrinter.UI.Views.Settings
{    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class WorkFlowPage : global::MobileApps.Common.UIBase.BaseContentPage
    {
        public WorkFlowPage() : 
                base(typeof(global::LabelPrinter.UI.ViewModels.Settings.WorkFlowViewModel), new object[0])
        {
            // Builds the XAML-compiled controls after the base constructor has run.
            this.InitializeComponent();
        }
    }
}
