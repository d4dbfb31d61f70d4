/*
 * Displays which barcode types the article settings enable, as one read-only switch per described
 * BarcodeType. OnInitialize loads the mobile settings, takes the bit mask of the entry whose
 * target domain is "article" (0 if none), and adds the switches to the page's
 * "BarcodeTypeSections" table section on the main thread. Toggling a switch, where allowed, would
 * set or clear the matching flag in the app settings through SwitchCell_OnChanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRILALIN.Mobile.Platform.Extensions;
using MobileApps.Common.Settings;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using Xamarin.Forms;
using PRILALIN.Mobile.Platform.Scanner.Common;


namespace LabelPrinter.UI.ViewModels.Settings
{
    public class BarcodeTypesViewModel : BaseViewModel
    {
        public BarcodeTypesViewModel()
        { }

        protected override async Task OnInitialize()
        {
            await ListBarcodesOnUi();
        }

        private async Task ListBarcodesOnUi()
        {
            var repo = new SettingsRepository(ConnectivitySettings.MobileDeviceManagementEndpoint);
            var settings = await repo.GetMobileSettings();

            // Matches the domain name case-insensitively under the current culture; a missing
            // entry yields a mask of 0, so every switch shows off.
            var articleBarcodesTypes = settings.BarcodeTypes.FirstOrDefault(b => b.TargetDomain.Equals("article", StringComparison.CurrentCultureIgnoreCase))?.BarcodeTypes ?? 0;


            await BeginInvokeOnMainThreadAsync(() =>
            {
                // Does nothing if the page has no table section with that name.
                if (!(((ContentPage)Page).Content.FindByName("BarcodeTypeSections") is TableSection barcodeTypeSections)) return;

                // Index is the position in GetValues order minus one, taken before filtering; the
                // value at position 1 tests bit 0, the one at position 2 tests bit 1. Values equal
                // to 0 are skipped and the rest are sorted by description.
                foreach (var barcode in Enum.GetValues(typeof(BarcodeType)).OfType<BarcodeType>()
                             .Select((b, i) => new { Value = b, Index = i - 1 })
                             .Where(b => (int)b.Value != 0)
                             .OrderBy(b => b.Value.GetDescription()))
                {
                    var barcodeTypeDescription = barcode.Value.GetDescription();

                    if (string.IsNullOrEmpty(barcodeTypeDescription))
                        continue;

                     // IsEnabled false leaves the switches for display only.
                     var switchCell = new SwitchCell { Text = barcodeTypeDescription, On = IsBitSet((int)articleBarcodesTypes, barcode.Index) , IsEnabled = false };
                    switchCell.OnChanged += SwitchCell_OnChanged;
                    barcodeTypeSections.Add(switchCell);
                }
            });
        }

        private void SwitchCell_OnChanged(object sender, ToggledEventArgs e)
        {
            if (!(sender is SwitchCell switchCell)) return;

            // Maps the cell back to its enum value by description text; with no match,
            // FirstOrDefault gives 0, which leaves the mask unchanged in both branches.
            var barcodeType = Enum.GetValues(typeof(BarcodeType)).OfType<BarcodeType>().FirstOrDefault(b => switchCell.Text.Equals(b.GetDescription()));

            if (e.Value)
            {
                App.AppSettings.BarcodesTypes |= barcodeType;
            }
            else
            {
                App.AppSettings.BarcodesTypes &= ~barcodeType;
            }
        }

        public bool IsBitSet(int b, int bitNumber)
        {
            // Shifts 1 left by bitNumber and masks; e.g. b = 5 (binary 101) and bitNumber 2 give
            // true, bitNumber 1 gives false.
            return (b & (1 << bitNumber)) != 0;
        }
    }
}
