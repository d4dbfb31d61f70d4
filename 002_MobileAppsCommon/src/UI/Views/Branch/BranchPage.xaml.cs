/*
 * Hands the BranchViewModel type and an optional validation function to the base page, then builds
 * the compiled XAML layout.
 */
using MobileApps.Common.UI.ViewModels.Branch;
using MobileApps.Common.UIBase;
using MobileApps.Localization;
using PRILALIN.Mobile.FontAwesome;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.Branch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BranchPage : BaseContentPage
    {
        /// <summary>
        /// validationFunc defaults to null and is passed to the base constructor unchanged.
        /// </summary>
        public BranchPage(Func<Task<bool>> validationFunc = null) : base(typeof(BranchViewModel), validationFunc)
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
