/*
 * Code-behind for a page that hosts a scanner view at the front of its grid. InsertScanner adds
 * one only when the grid has none, and RemoveScanner takes every scanner view out again.
 */
using System.Linq;
using MobileApps.Common.UI.ViewModels.Workplace;
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApps.Common.UI.Views.Workplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkplacePage : BaseContentPage
    {
        public WorkplacePage() 
        	: base(typeof(WorkplaceViewModel))
		{
            // Builds the XAML tree, which assigns ScannerGridWorkplace, so the scanner methods
            // work only after this has run.
            InitializeComponent();
        }

        public void InsertScanner( BaseScannerView scanner )
        {
            // A second call while a scanner is present is ignored, so the first inserted scanner
            // stays in place.
            if ( !ScannerGridWorkplace.Children.Any( child => child is BaseScannerView ) )
            {
                ScannerGridWorkplace.Children.Insert( 0, scanner );
            }
        }

        public void RemoveScanner()
        {
            // ToList takes a snapshot, so removing children doesn't change the collection being
            // enumerated.
            foreach ( var scanner in ScannerGridWorkplace.Children.Where( child => child is BaseScannerView ).ToList() )
            {
                ScannerGridWorkplace.Children.Remove( scanner );
            }
        }
    }
}
