/*
 * Drives the screen shown while a stack of labels is sent to the printer. Initialization calls
 * Print at once, which turns the stack into GTIN and copies pairs, sends them through
 * PrintRepository for the current workplace, and sets the description, icon and success flag the
 * view binds to. On success it can clear the app-wide label stack and, depending on the mobile
 * settings, replace the main page with a new navigation stack that opens barcode scanning. On a
 * false result or an exception it pops the page, after an error message when an exception
 * occurred. ReprintCommand runs the same path again after the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LabelPrinter.Models;
using LabelPrinter.UI.Views.LabelReprinting;
using LabelPrinter.UI.Views.MainMenu;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using Newtonsoft.Json;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.RSB.Mobile.Shared.Dto;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels.LabelReprinting
{
    public class PrintingViewModel : BaseViewModel
    {
        private readonly DtoMobileSettings _mobileSettings;
        /// <summary>
        /// Holds the list passed in, not a copy, so the Clear call in Print also empties the
        /// caller's list.
        /// </summary>
        private readonly List<ScannedArticleModel> _labelStack;
        /// <summary>
        /// When true, a successful print also clears App.LabelPrintingModel.
        /// </summary>
        private readonly bool _clearLabelStack;
        private string _description;
        private string _faIcon;
        private bool _printSuccess;

        public PrintingViewModel(List<ScannedArticleModel> labelStack, bool clearLabelStack, DtoMobileSettings mobileSettings)
        {
            _mobileSettings = mobileSettings;
            _labelStack = labelStack;
            _clearLabelStack = clearLabelStack;
            // Starts in the waiting state, which Print replaces with the transmitted text and
            // check icon on success.
            Description = Localize("Printing.SendPrintJob");
            FaIcon = "far fa-hourglass-half";
        }

        protected override async Task OnInitialize()
        {
            await Print();
        }

        public override bool OnBackButtonPressed()
        {
            return true;
        }       

        /// <summary>
        /// Like FaIcon and PrintSuccess, the setter raises PropertyChanged only on a real change,
        /// using an ordinal comparison, so repeated assignments in Print and ReprintCommand don't
        /// refresh the view.
        /// </summary>
        public string Description
        {
            get => _description;

            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }

                _description = value;
                OnPropertyChanged();
            }
        }

        public string FaIcon
        {
            get => _faIcon;

            set
            {
                if (string.Equals(_faIcon, value, StringComparison.Ordinal))
                {
                    return;
                }

                _faIcon = value;
                OnPropertyChanged();
            }
        }

        public bool PrintSuccess
        {
            get => _printSuccess;

            set
            {
                if (_printSuccess == value)
                {
                    return;
                }                   

                _printSuccess = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Recomputed from the settings on each read: EnterLabelAndPrint gives the enter-barcode
        /// text, and any other capture mode gives the scan text.
        /// </summary>
        public string PrimaryButtonText
        {
            get
            {
                return Localize(_mobileSettings.LabelPrinterSettings.ViewBarcodeCapture == DtoViewBarcodeCapture.EnterLabelAndPrint ? "Printing.EnterBarcode" : "Printing.ScanBarcode");
            }
        }

        public ICommand PrimaryButtonCommand
        {
            get
            {
                // A new BlockingCommand is built on every read of the property.
                return new BlockingCommand(async () =>
                {
                    await NavigateToNextView();
                });
            }
        }

        public ICommand ReprintCommand
        {
            get
            {
                return new BlockingCommand(async () =>
                {
                    // Only a confirmed dialog resets the waiting text and icon, waits 500 ms and
                    // prints the same stack again.
                    if (await DisplayCustomAlert(Localize("Settings.Confirmation.Title"), Localize("Printing.Confirmation.Reprint"), Localize("Common.Yes"), Localize("Common.Cancel")))
                    {
                        Description = Localize("Printing.SendPrintJob");
                        FaIcon = "far fa-hourglass-half";
                        await Task.Delay(500);
                        await Print();
                    }
                });
            }
        }

        public ICommand ToMainMenuCommand
        {
            get
            {
                return new BlockingCommand(async () =>
                {
                    // Replaces the whole navigation stack with one rooted at the main menu.
                    App.Current.MainPage = new NavigationPage(new MainMenuPage());
                });
            }
        }

        /// <summary>
        /// Builds a NavigationPage rooted at the main menu, pushes the capture page chosen by
        /// ViewBarcodeCapture without animation, and only then makes it the MainPage, so Back from
        /// capture leads to the menu. Any exception is swallowed and leaves the current page in
        /// place.
        /// </summary>
        private async Task NavigateToNextView()
        {
            try
            {
                var newNav = new NavigationPage(new MainMenuPage());

                if (_mobileSettings.LabelPrinterSettings.ViewBarcodeCapture == DtoViewBarcodeCapture.EnterLabelAndPrint)
                {
                    await newNav.Navigation.PushAsync(new BarcodeEnterPage(_mobileSettings), false);
                }
                else
                {
                    await newNav.Navigation.PushAsync(new BarcodeScanPage(_mobileSettings), false);
                }

                Xamarin.Forms.Application.Current.MainPage = newNav;
            }
            catch (Exception) { }
        }

        private async Task<bool> TransmitLabels()
        {
            // The cast requires Application.Current to be an ApplicationBase, whose shared
            // settings supply the workplace.
            var printRepo = new PrintRepository(((ApplicationBase)Xamarin.Forms.Application.Current).SharedAppSettings.Workplace);
            List<GtinCopy> gtinCopies = new List<GtinCopy>();
            // Each stack entry becomes one GtinCopy: entries (A, 3) and (B, 1) send [Gtin A with 3
            // copies, Gtin B with 1].
            _labelStack.ForEach(l => gtinCopies.Add(new GtinCopy { Gtin = l.Barcode, Copies = l.Amount }));
            return await printRepo.PrintLabels(gtinCopies);
        }

        public async Task Print()
        {
            try
            {
                // A false result is handled without a message: the else branch only pops the page.
                if (await TransmitLabels())
                {
                    if (_clearLabelStack)
                    {
                        App.LabelPrintingModel.Clear();
                    }

                    // This path always opens BarcodeScanPage, whatever ViewBarcodeCapture says,
                    // and is skipped when any page in the current stack is a LabelStackPage.
                    if (_mobileSettings.LabelPrinterSettings.ViewAfterPrinting == DtoViewAfterPrinting.BarcodeCapture)
                    {
                        /* If the previous page on the stack was LabelStackPage, don't send the user to the BarcodeScanPage */
                        if (!Navigation.NavigationStack.Any(v => v is LabelStackPage))
                        {
                            _labelStack.Clear();
                            // Page creation and the MainPage swap are marshalled to the main
                            // thread because Print may resume off it after the awaited network
                            // call.
                            await BeginInvokeOnMainThreadAsync(async () =>
                            {
                                var newNav = new NavigationPage(new MainMenuPage());
                                await newNav.Navigation.PushAsync(new BarcodeScanPage(_mobileSettings), false);
                                Xamarin.Forms.Application.Current.MainPage = newNav;
                            });
                        }
                    }

                    // Runs even after navigating away, so this view model still ends in the
                    // success state.
                    Description = Localize("Printing.PrintJobTransmitted");
                    FaIcon = "fas fa-check-circle";
                    PrintSuccess = true;
                }
                else
                {
                    await BeginInvokeOnMainThreadAsync(async () => await Navigation.PopAsync());
                }
            }
            catch (MobileAppsException e)
            {
                // MobileAppsException goes to the base class handler, while any other exception
                // shows its message and stack trace. Both paths then pop the printing page.
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await HandleException(e);
                    await Navigation.PopAsync();
                });
            }
            catch (Exception e)
            {
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await DisplayCustomAlert(Localize("Common.Error"), e.Message + "\nDetails:" + e.StackTrace, Localize("Common.OK"));
                    await Navigation.PopAsync();
                });
            }
        }
    }
}
