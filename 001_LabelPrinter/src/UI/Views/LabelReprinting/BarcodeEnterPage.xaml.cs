/*
 * Code-behind for a page whose base class sets up its view model with the given settings; it
 * passes the view model the page's StackIcon and manages the amount entry's text.
 */
using LabelPrinter.UI.ViewModels.LabelReprinting;
using MobileApps.Common.UIBase;
using PRILALIN.HSM.Mobile.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LabelPrinter.UI.Views.LabelReprinting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarcodeEnterPage : BaseContentPage
    {
        public BarcodeEnterPage(DtoMobileSettings mobileSettings) : base(typeof(BarcodeEnterViewModel), mobileSettings)
        {
            // StackIcon exists only after InitializeComponent, so the hand-off must follow it.
            InitializeComponent();
            ((BarcodeEnterViewModel)BindingContext).StackIcon = StackIcon;
        }

        void AmountEntry_Focused(object sender, FocusEventArgs e)
        {
            // Focusing discards the previous amount.
            AmountEntry.Text = "";
        }

        void AmountEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(AmountEntry.Text))
            {
                // Blank or whitespace-only input falls back to 1.
                AmountEntry.Text = "1";
            }
        }
    }
}
