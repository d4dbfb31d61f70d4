/*
 * Passes the label stack, the clear-stack flag and mobile settings, together with the
 * PrintingViewModel type, to the base content page, then loads its compiled XAML layout.
 */
using System.Collections.Generic;
using LabelPrinter.Models;
using LabelPrinter.UI.ViewModels.LabelReprinting;
using MobileApps.Common.UIBase;
using PRILALIN.HSM.Mobile.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LabelPrinter.UI.Views.LabelReprinting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrintingPage : BaseContentPage
    {
        /// <summary>
        /// The object array is untyped and positional, so reordering it changes which value the
        /// base page receives in each slot.
        /// </summary>
        public PrintingPage(List<ScannedArticleModel> labelStack, bool clearLabelStack, DtoMobileSettings mobileSettings) 
            : base(typeof(PrintingViewModel), new object[] { labelStack, clearLabelStack, mobileSettings })
        {
            // Runs after the base constructor has received the view model type and arguments.
            InitializeComponent();
        }
    }
}
