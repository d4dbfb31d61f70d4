using System;
using System.Threading.Tasks;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Xamarin.Forms;

namespace MobileApps.Common.UIBase
{
    public class BaseScannerViewModel : BaseViewModel
	{
		BaseScannerView _scannerView;

		// Remove scanner from page and pause scanner
		public async Task RemoveScanner (Func<Task> thenAction = null)
		{
			// When no scanner is set, there is nothing to remove and thenAction runs at once.
			if (Scanner == null)
			{
				if (thenAction != null)
					await thenAction();
				return;
			}

			await BeginInvokeOnMainThreadAsync(async () => {
				(Page as BaseScannerPage).RemoveScanner();

				Scanner.Scanning = false;
				Scanner.PauseScanner(true);

				if (thenAction != null)
				{
					await thenAction();
				}
			});
		}

		// Insert scanner into the page and start scan
		public async Task InsertScanner (bool start = true, Func<Task> thenAction = null)
		{
			// Unlike removal, inserting without a scanner is an error.
			if (Scanner == null)
				throw new Exception ("Init Scanner property first!");

			await BeginInvokeOnMainThreadAsync(async () => {
				(Page as BaseScannerPage).InsertScanner(Scanner);

				Scanner.Scanning = true;

				// We have to delay, otherwise the scanner is null
				await Task.Delay (1000);

				// Null-conditional because Scanner can be cleared during the delay. When start is
				// false, the inserted scanner stays paused.
				Scanner?.PauseScanner (!start);

				if (thenAction != null)
				{
					await thenAction();
				}
			});
		}

		// Navigate to next page and stop scanner and remove on old page
		public new async Task NavigateNext (BaseContentPage page)
		{
			// The old page's scanner is removed and paused before navigation runs.
			await RemoveScanner(async () =>
			{
				await base.NavigateNext (page);
			});
		}

		// Navigate to next page and stop scanner and remove on old page
		public new async Task WorkflowNavigateNext ()
		{
			await RemoveScanner(async () =>
			{
				await base.WorkflowNavigateNext ();
			});
		}

		// Navigate back to root and stop scanner and remove on old page
		public new async Task NavigateBack ()
		{
			await RemoveScanner(async () =>
			{
				await base.NavigateBack ();
			});
		}

		// Navigate to page and stop scanner and remove on old page
		protected new async Task<T> Navigate<T>() where T : BaseContentPage
		{
			// Navigation is not passed as thenAction here, so it runs even when Scanner is null.
			await RemoveScanner();
			return await base.Navigate<T>();
		}

		public BaseScannerView Scanner
		{
			get { return _scannerView; }
			protected set
			{
				if (object.Equals (_scannerView, value))
					return;

				_scannerView = value;
				OnPropertyChanged();
			}
		}
	}
}
