/*
 * Backs a page where the user confirms a scanned article barcode, or types one in, together with
 * an amount, and then either prints it at once or adds it to the app-wide label stack. OnAppearing
 * copies the barcode and amount from the shared scanned-article model, and the view binds to the
 * properties. OnInitialize hooks the barcode entry so that typing turns the action buttons on or
 * off, and it focuses the entry when no scanned barcode exists. Both action commands first check
 * the barcode against the barcode types enabled as bit flags in the "article" settings. The mobile
 * settings decide which action the primary and secondary buttons run, and the stack badge is
 * recomputed each time the page appears and after every add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using LabelPrinter.Models;
using LabelPrinter.UI.Views.LabelReprinting;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.FontAwesome;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Extensions;
using PRILALIN.Mobile.Platform.Scanner.Common;
using PRILALIN.Mobile.Scan2Go.Contracts;
using PRILALIN.RSB.Mobile.Shared.Dto;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels.LabelReprinting
{
    public class BarcodeEnterViewModel : BaseViewModel
    {
        private readonly DtoMobileSettings _mobileSettings;

        /// <summary>
        /// Bit mask of the barcode types allowed for articles; it stays null when no "article"
        /// entry exists, and ValidateBarCodeTypes then rejects every barcode without showing an
        /// alert.
        /// </summary>
        private BarcodeTypes? _barcodeTypes;

        #region Backing fields

        private string _barcode = "";
        private string _branch;
        private string _workplace;
        private int _amount;
        private bool _actionEnabled;
        /// <summary>
        /// Manual input counts as active only when the shared scanned model carries no barcode, and
        /// this is decided once, when the view model is built.
        /// </summary>
        private bool _manualInputActive = string.IsNullOrEmpty(App.ScannedArticleModel.Barcode);
        private bool _hasMoreThanOne;
        private bool _hasStack;
        private FontAwesomeToolbarIcon _stackIcon;

        #endregion Backing fields

        public BarcodeEnterViewModel(DtoMobileSettings mobileSettings)
        {
            _mobileSettings = mobileSettings;

            _barcodeTypes = _mobileSettings.BarcodeTypes.FirstOrDefault(b => b.TargetDomain == "article")?.BarcodeTypes;
        }

        protected override async Task OnInitialize()
        {
            try
            {
                // Sets the stack toolbar icon only on Android; the lambda returns early on any
                // other platform.
                await BeginInvokeOnMainThreadAsync(() =>
                {
                    if (Device.RuntimePlatform.Equals(Device.Android) == false)
                    {
                        return;
                    }

                    if (StackIcon != null)
                    {
                        StackIcon.Icon = (FileImageSource)"Vector_stack";
                    }
                });

                if (Device.RuntimePlatform.Equals(Device.Android) || Device.RuntimePlatform.Equals(Device.iOS))
                {
                    await Task.Delay(500);
                    // Reads the entry through the page content by name, so the view must declare
                    // an Entry named "BarcodeEntry" or none of the wiring below happens.
                    var entry = ((ContentPage)Page).Content.FindByName<Entry>("BarcodeEntry");
                    if (entry != null)
                    {
                        // Keeps the action buttons in step with typed text: any non-empty text
                        // enables them and clearing the field disables them.
                        entry.TextChanged += (sender, eventArgs) => { ActionEnabled = !String.IsNullOrEmpty(eventArgs.NewTextValue); };
                        if (ManualInputActive)
                        {
                            if (Device.RuntimePlatform.Equals(Device.iOS))
                            {
                                //on iOS the "Focus()" of the entry only works in the main thread
                                await BeginInvokeOnMainThreadAsync(() =>
                                {
                                    entry.Focus();
                                });
                                return;
                            }

                            // Android reaches this line; iOS has already focused the entry on the
                            // main thread and returned.
                            entry.Focus();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure during setup ends in an alert that shows the full exception text
                // rather than being rethrown.
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await DisplayCustomAlert("Oh nein...", e.ToString(), "OK");
                });
            }
        }

        public override async Task OnAppearing()
        {
            await base.OnAppearing();

            if (!(Application.Current is ApplicationBase appBase))
            {
                return;
            }

            // Shows the branch as name followed by number in parentheses, for example "Central
            // (12)".
            Branch = $"{appBase.SharedAppSettings.BranchName} ({appBase.SharedAppSettings.BranchNumber})";
            // A null workplace becomes "", and the Workplace setter then swaps the empty value for
            // the localized placeholder text.
            Workplace = appBase.SharedAppSettings.Workplace ?? "";

            Barcode = App.ScannedArticleModel.Barcode;
            Amount = App.ScannedArticleModel.Amount;
            // Raised again explicitly so the view refreshes the amount even when the setter
            // skipped an unchanged value.
            OnPropertyChanged(nameof(Amount));
            // Resets the button state each time the page appears, which re-enables the buttons
            // after returning from the printing page, because the print command turns them off and
            // never turns them on again.
            ActionEnabled = !string.IsNullOrEmpty(Barcode);
            // True as soon as the stack holds any item at all.
            HasMoreThanOne = App.LabelPrintingModel.LabelStackItems.Count > 0;
            ShowStackCount();
        }

        private void ShowStackCount()
        {
            // The badge shows the total number of copies, not the number of items: two items with
            // amounts 2 and 3 show "5". An empty stack still sets a badge, with the text "0".
            var occurrenceCount = App.LabelPrintingModel.LabelStackItems.Sum(l => l.Amount);
            HasStack = occurrenceCount > 0;
            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(Page, StackIcon, $"{occurrenceCount}",
                Color.Red, Color.White);
        }

        #region Binding model

        public string Branch
        {
            get => _branch;
            set
            {
                if (string.Equals(_branch, value, StringComparison.Ordinal))
                {
                    return;
                }

                _branch = value;
                OnPropertyChanged(nameof(Branch));
            }
        }

        public string Workplace
        {
            get => _workplace;
            set
            {
                if (string.Equals(_workplace, value, StringComparison.Ordinal))
                {
                    return;
                }

                // The comparison above uses the raw value, so an empty value is stored as the
                // localized placeholder text rather than as an empty string.
                _workplace = !string.IsNullOrEmpty(value) ? value : Localize("Default.EmptyWorkplace");
                OnPropertyChanged(nameof(Workplace));
            }
        }

        public string Barcode
        {
            get => _barcode;
            set
            {
                if (string.Equals(_barcode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _barcode = value;
                OnPropertyChanged(nameof(Barcode));
            }
        }

        public int Amount
        {
            get => _amount;
            set
            {
                if (_amount == value)
                {
                    return;
                }

                _amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        public bool ManualInputActive
        {
            get => _manualInputActive;
            set
            {
                if (_manualInputActive == value)
                {
                    return;
                }

                _manualInputActive = value;
                OnPropertyChanged(nameof(ManualInputActive));
            }
        }

        public bool ActionEnabled
        {
            get => _actionEnabled;
            set
            {
                if (_actionEnabled == value)
                {
                    return;
                }

                _actionEnabled = value;
                OnPropertyChanged(nameof(ActionEnabled));
            }
        }

        public bool HasMoreThanOne
        {
            get => _hasMoreThanOne;
            set
            {
                if (_hasMoreThanOne == value)
                {
                    return;
                }

                _hasMoreThanOne = value;
                OnPropertyChanged(nameof(HasMoreThanOne));
            }
        }

        public bool HasStack
        {
            get => _hasStack;
            set
            {
                if (_hasStack == value)
                {
                    return;
                }

                _hasStack = value;
                OnPropertyChanged(nameof(HasStack));
            }
        }

        public FontAwesomeToolbarIcon StackIcon
        {
            get => _stackIcon;
            set
            {
                if (Equals(_stackIcon, value))
                {
                    return;
                }

                _stackIcon = value;
                OnPropertyChanged(nameof(StackIcon));
            }
        }

        /// <summary>
        /// With PrintLabel as the configured primary action, the primary button reads as instant
        /// printing; with any other value it reads as adding to the stack.
        /// </summary>
        public string PrimaryButtonText =>
            Localize(_mobileSettings.LabelPrinterSettings.PrimaryButtonBarcodeCapture ==
                     DtoPrimaryButtonBarcodeCapture.PrintLabel
                ? "BarcodeEnter.BtnInstantPrinting"
                : "BarcodeEnter.BtnAddToLabelStack");

        /// <summary>
        /// Runs the command that matches PrimaryButtonText: printing for PrintLabel, adding to the
        /// stack otherwise.
        /// </summary>
        public ICommand PrimaryButtonCommand => _mobileSettings.LabelPrinterSettings
                                                   .PrimaryButtonBarcodeCapture !=
                                               DtoPrimaryButtonBarcodeCapture.PrintLabel
            ? CmdAddToLabelStack
            : CmdPrintCurrentLabel;

        /// <summary>
        /// The mirror of the primary button: it offers printing only when adding to the stack is
        /// the primary action. A setting that is neither value gives both buttons the add-to-stack
        /// action.
        /// </summary>
        public string SecondaryButtonText =>
            Localize(_mobileSettings.LabelPrinterSettings.PrimaryButtonBarcodeCapture ==
                     DtoPrimaryButtonBarcodeCapture.AddLabelToLabelStack
                ? "BarcodeEnter.BtnInstantPrinting"
                : "BarcodeEnter.BtnAddToLabelStack");

        public ICommand SecondaryButtonCommand => _mobileSettings.LabelPrinterSettings.PrimaryButtonBarcodeCapture !=
                                                  DtoPrimaryButtonBarcodeCapture.AddLabelToLabelStack
            ? CmdAddToLabelStack
            : CmdPrintCurrentLabel;

        #endregion Binding model

        #region Commands

        /// <summary>
        /// Each read of a command property builds a new BlockingCommand instance.
        /// </summary>
        public ICommand CmdPrintCurrentLabel => new BlockingCommand(async () =>
        {
            if (!await ValidateBarCodeTypes(_barcodeTypes, Barcode))
            {
                return;
            }

            ActionEnabled = false;
            try
            {
                // Prints only the barcode and amount currently on screen, as a one-item list, and
                // never the stack.
                await NavigateNext(new PrintingPage(new List<ScannedArticleModel>
                {
                    new ScannedArticleModel
                    {
                        Amount = Amount,
                        Barcode = Barcode
                    }
                }, false, _mobileSettings));
            }
            catch (MobileAppsException ex)
            {
                // Only MobileAppsException is handled here; any other exception from navigation
                // propagates out of the command.
                await HandleException(ex);
            }
        });

        public ICommand CmdOpenLabelStack => new BlockingCommand(async () =>
        {
            await Navigation.PushAsync(new LabelStackPage(_mobileSettings));
        });

        public ICommand CmdAddToLabelStack => new BlockingCommand(async () =>
        {
            if (!await ValidateBarCodeTypes(_barcodeTypes, Barcode))
            {
                return;
            }

            // The buttons are disabled before the stack changes, and the barcode is cleared below,
            // so the same entry cannot be added twice.
            ActionEnabled = false;

            // Matching uses an exact, case-sensitive string comparison of the barcodes.
            var existingLabel = App.LabelPrintingModel.LabelStackItems.FirstOrDefault(l => l.Barcode.Equals(Barcode));
            if (existingLabel == null || _mobileSettings.LabelPrinterSettings.LabelStackBehavior ==
                DtoLabelStackBehavior.SplitSameBarcode)
            {
                // A new stack item is created either when the barcode is new or when the settings
                // keep identical barcodes as separate items.
                App.LabelPrintingModel.Add(Barcode, Amount);
            }
            else
            {
                // Otherwise the amounts are merged: an item holding 2 copies plus an entry of 3
                // becomes 5.
                existingLabel.Amount += Amount;
                // The merged amount is written back to the app settings explicitly; adding a new
                // item goes through LabelPrintingModel.Add instead.
                App.AppSettings.LabelStack = App.LabelPrintingModel.LabelStackItems;
            }

            // Resets the form for the next entry, with the default amount of one copy.
            Barcode = "";
            Amount = 1;

            HasMoreThanOne = App.LabelPrintingModel.LabelStackItems.Count > 0;
            // A barcode that arrived from the scanner returns to the previous page, while manual
            // entry stays open so more barcodes can be typed.
            if (!ManualInputActive)
            {
                await Navigation.PopAsync();
            }
            ShowStackCount();
        });

        public ICommand CmdAbort => new BlockingCommand(async () =>
        {
            await Navigation.PopAsync();
        });

        #endregion Commands

        #region Methods

        [Obsolete("Do not use. Open 'PrintingPage' it executes automatically")]
        private async Task<bool> TransmitLabels(bool all)
        {
            // Builds the print request for the current workplace: the scanned article first,
            // followed by every stack item when all is true.
            PrintRepository repo = new PrintRepository(((ApplicationBase)Application.Current).SharedAppSettings.Workplace);

            List<GtinCopy> gtinCopies = new List<GtinCopy>
                {new GtinCopy {Gtin = App.ScannedArticleModel.Barcode, Copies = App.ScannedArticleModel.Amount}};

            if (all)
            {
                App.LabelPrintingModel.LabelStackItems.ForEach(l =>
                {
                    gtinCopies.Add(new GtinCopy
                    {
                        Gtin = l.Barcode,
                        Copies = l.Amount
                    });
                });
            }

            return await repo.PrintLabels(gtinCopies);
        }

        /// <summary>
        /// Turns a raw barcode into a material number using the server's code patterns, which are
        /// tried from the lowest Prio value upward. A blank barcode, or a missing or empty pattern
        /// list, returns the input unchanged.
        /// </summary>
        private string FilterBarcode(string barcode, int timeoutMsec = 500)
        {
            // Do not manipulate the barcode if,
            // - the string is empty
            // - no pattern-rules exitst
            if (string.IsNullOrWhiteSpace(barcode)
                || _mobileSettings.CodePattern == null
                || !_mobileSettings.CodePattern.Any())
            {
                return barcode;
            }

            foreach (var pattern in _mobileSettings.CodePattern.OrderBy(p => p.Prio))
            {
                if (string.IsNullOrWhiteSpace(pattern.Regex))
                {
                    continue;
                }

                Regex rule;

                try
                {
                    // Each rule gets its own match timeout so that one slow pattern cannot block
                    // the scan; patterns that fail to compile are skipped.
                    rule = new Regex(pattern.Regex, RegexOptions.None, TimeSpan.FromMilliseconds(timeoutMsec));
                }
                catch (ArgumentException)
                {
                    // Due to a misconfiguration on the server
                    continue;
                }

                Match m = null;

                try
                {
                    m = rule.Match(barcode);
                }
                catch (RegexMatchTimeoutException)
                {
                    // Just continue with the next rule
                    continue;
                }

                // Check for match to rule, otherwise use the unfiltered barcode
                if (m.Success && m.Groups.Count >= 2)
                {
                    // Use named "plu" (price lookup) group if any, otherwise the first group
                    var plu = m.Groups["plu"];
                    if (!plu.Success)
                    {
                        plu = m.Groups[1];
                    }

                    // Build material number
                    return pattern.Prefix + plu.Value + pattern.Suffix;
                }
            }

            // Reached when patterns exist but none of them matched, so callers must be ready for
            // this exception.
            throw new ArgumentException($"No match in code table for barcode '{barcode}'");
        }

        #endregion

        private async Task<bool> ValidateBarCodeTypes(BarcodeTypes? barcodeTypes, string barCode)
        {
            if (barcodeTypes == null)
            {
                return false;
            }
            var notAllowedTypes = new List<string>();
            var validator = new BarcodeValidator();
            // Each BarcodeType value is paired with its position in the sorted enum list minus
            // one, and the zero value is skipped. If the zero member sorts first, the next member
            // maps to bit 0, the one after it to bit 1, and so on.
            foreach (var barType in Enum.GetValues(typeof(BarcodeType)).OfType<BarcodeType>()
                .Select((b, i) => new { Value = b, Index = i - 1 }).Where(b => (int)b.Value != 0))
            {
                if (IsBitSet((int)barcodeTypes, barType.Index))
                {
                    // The first enabled type that the validator accepts ends the check
                    // successfully; the remaining types are not tried.
                    if (validator.Validate(barType.Value, barCode))
                    {
                        return true;
                    }

                    // Records each enabled type the barcode failed, so that the alert can list
                    // them.
                    notAllowedTypes.Add(barType.Value.GetDescription());
                }
            }

            // The list in the message is empty when the mask has no bits set among the mapped
            // types.
            await DisplayCustomAlert(Localize("Common.Error"),
                Localize("BarcodeEnter.BarcodeNotSupported") + " " + string.Join(", ", notAllowedTypes.ToArray()),
                Localize("Common.OK"));
            return false;
        }

        /// <summary>
        /// Tests a single flag: for b = 5 (binary 101), bit 2 gives 4 &amp; 5 = 4, which is true,
        /// and bit 1 gives 0, which is false.
        /// </summary>
        public bool IsBitSet(int b, int bitNumber) => (b & (1 << bitNumber)) != 0;
    }
}
