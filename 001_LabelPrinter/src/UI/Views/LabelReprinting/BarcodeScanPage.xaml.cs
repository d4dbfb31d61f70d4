/*
 * Page for scanning barcodes when reprinting labels, built on BarcodeScanViewModel through the
 * base constructor. It gives the view model the page's StackIcon, and it places and removes the
 * scanner view in the ScannerGridBarcodes grid.
 */
using LabelPrinter.UI.ViewModels.LabelReprinting;
using MobileApps.Common.UIBase;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.FontAwesome;
using PRILALIN.Mobile.Platform.Partials;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LabelPrinter.UI.Views.LabelReprinting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarcodeScanPage : BaseScannerPage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mobileSettings"></param>
        public BarcodeScanPage(DtoMobileSettings mobileSettings) : base(typeof(BarcodeScanViewModel), mobileSettings)
        {
            // StackIcon is created by InitializeComponent, so that call must come before it is
            // handed to the view model.
            InitializeComponent();
            ((BarcodeScanViewModel)BindingContext).StackIcon = StackIcon;
        }

        /// <summary>
        /// Insert scanner
        /// </summary>
        /// <param name="scanner"></param>
        public override void InsertScanner(BaseScannerView scanner)
        {
            InsertScannerInternal(scanner, ScannerGridBarcodes);
        }

        /// <summary>
        /// Remove scanner
        /// </summary>
        public override void RemoveScanner()
        {
            // Removes the scanner from the same grid that InsertScanner uses.
            RemoveScannerInternal(ScannerGridBarcodes);
        }
    }
}
