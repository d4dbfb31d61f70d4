using System;
using System.Linq;

using PRILALIN.Mobile.Platform.Scanner.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileApps.Common.UIBase
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BaseScannerPage : BaseContentPage
	{
		/// <summary>
		/// Constructs the page through the base class, then requires the resulting binding context
		/// to be a scanner view model.
		/// </summary>
		public BaseScannerPage (Type viewModelType, params object[] viewModelContructorParameters) : base(viewModelType, viewModelContructorParameters)
		{
			// The scanner view model drives this page's insert and remove calls, so a mismatched
			// view model fails here at construction.
			if (!(BindingContext is BaseScannerViewModel))
				throw new ArgumentException ("BaseScannerPage needs a BaseScannerViewmodel");
		}

		/// <summary>
		/// Inserts the scanner into the UI
		/// </summary>
		/// <param name="scanner">Scanner.</param>
		public virtual void InsertScanner (BaseScannerView scanner)
		{

		}

		/// <summary>
		/// Removes the current scanner from the UI
		/// </summary>
		public virtual void RemoveScanner ()
		{

		}

		/// <summary>
		/// Inserts the scanner into the UI
		/// </summary>
		/// <param name="scanner">Scanner.</param>
		protected void InsertScannerInternal (BaseScannerView scanner, Layout<View> parent)
		{
			// Check if this page already has a scanner
			if (!parent.Children.Any (child => child is BaseScannerView))
				parent.Children.Insert (0, scanner);
		}
			
		/// <summary>
		/// Removes the current scanner from the UI
		/// </summary>
		protected void RemoveScannerInternal (Layout<View> parent)
		{
			// Copied with ToList so Children is not changed while it is being enumerated. Every
			// scanner view is removed, and nothing happens when there is none.
			var scanner = parent.Children.Where (child => child is BaseScannerView).ToList ();

			foreach (var item in scanner)
				parent.Children.Remove (item);
		}
	}
}
