/*
 * Supplies the option lists of three workflow pickers from localized strings and selects the first
 * option of each when the page initializes. The picker names passed to SelectPickerItemIndex must
 * match named ExtendedPicker controls in the page's content.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Controls;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels.Settings
{
    public class WorkFlowViewModel : BaseViewModel
    {
        public ObservableCollection<string> ForLabelCollection { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> AfterLabelPrinting { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> InLabelPrinting { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Index 0 of each list is the option OnInitialize preselects.
        /// </summary>
        public WorkFlowViewModel()
        {
            ForLabelCollection.Add(Localize("Settings.WorkFlow.LabelScan"));
            ForLabelCollection.Add(Localize("Settings.WorkFlow.ManualLabelCapture"));

            AfterLabelPrinting.Add(Localize("Settings.WorkFlow.MainPage"));
            AfterLabelPrinting.Add(Localize("Settings.WorkFlow.LabelScan"));

            InLabelPrinting.Add(Localize("Settings.WorkFlow.PrintLabelImmediately"));
            InLabelPrinting.Add(Localize("Settings.WorkFlow.LabelOnLabelStack"));
        }

        protected override Task OnInitialize()
        {
            // Selections are queued to the main thread and not awaited, so OnInitialize returns
            // before they are applied.
            SelectPickerItemIndex("PickerForLabelCollection", 0);
            SelectPickerItemIndex("PickerAfterLabelPrinting", 0);
            SelectPickerItemIndex("PickerInLabelPrinting", 0);

            return Task.CompletedTask;
        }

        public void SelectPickerItemIndex(string name, int index)
        {
            BeginInvokeOnMainThreadAsync(() =>
            {
                // A missing name or a control of another type is skipped silently.
                if (((ContentPage)Page).Content.FindByName(name) is ExtendedPicker picker)
                {
                    picker.SelectedIndex = index;
                }
            });
        }
    }
}
