/*
 * Exposes three commands that each wait five seconds but signal that wait differently: by toggling
 * IsBusy, by blocking the UI with a localized message, or by handing the delay to
 * BlockLongRunningProcess with a fixed message.
 */
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Command;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels
{
    public class SampleContentViewModel : BaseViewModel
    {
		public SampleContentViewModel()
		{

		}

		public ICommand ButtonThrottleCommand
		{
			get
			{
				// Every read of this property builds a new BlockingCommand, passing the async
				// action and this view model.
				return new BlockingCommand(async () =>
				{
					IsBusy = true;
					await Task.Delay(5000);
					IsBusy = false;
				}, this);
			}
		}

		public ICommand ButtonUIBlockCommand
		{
			get
			{
				return new BlockingCommand(async () =>
				{
					BlockUI(Localize("LoadingMessage1"), true);
					await Task.Delay(5000);
					// Reached only once the awaited five-second delay finishes, which ends the
					// block begun above.
					UnBlockUI();
				}, this);
			}
		}

		public ICommand ButtonUIBlockAfterCommand
		{
			get
			{
				return new BlockingCommand(async () =>
				{
					await BlockLongRunningProcess(async () =>
					{
						await Task.Delay(5000);
					}, "Hallo Welt");
				}, this);
			}
		}
	}
}
