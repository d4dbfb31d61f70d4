/*
 * Code-behind for a page that keeps at most one scanner view in the ScannerGridProvisioning grid,
 * passing the view model type to the base page; callers add it with InsertScanner and take it out
 * with RemoveScanner.
 */
using MobileApps.Common.UI.ViewModels.Provisioning;
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Scanner.Common;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRProvisioningPage : BaseContentPage
    {
        public QRProvisioningPage() : base(typeof(QRProvisioningViewModel))
        {
            InitializeComponent();
        }

        public void InsertScanner(BaseScannerView scanner)
        {
            // If a scanner is already present, the new one is ignored rather than replacing it.
            if (!ScannerGridProvisioning.Children.Any(child => child is BaseScannerView))
            {
                // Index 0 puts the scanner first in the grid's children. The cast throws if the
                // scanner is not a View.
                ScannerGridProvisioning.Children.Insert(0, (View)scanner);
            }
        }

        public void RemoveScanner()
        {
            // ToList copies the matches so that removing them does not change the collection being
            // enumerated.
            foreach (var child in ScannerGridProvisioning.Children.Where(child => child is BaseScannerView).ToList())
            {
                ScannerGridProvisioning.Children.Remove(child);
            }
        }
    }
}
