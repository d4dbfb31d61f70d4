/*
 * Builds the main menu tiles and the header values for branch, workplace, operator and system.
 * Each tile's command wraps its navigation in a BlockingCommand owned by this view model and runs
 * it through ProxyCommand, so a tap is dropped while CommandExecuting is set. OnAppearing loads
 * the mobile settings, which the label print and label stack tiles hand to their pages, and
 * enables the label stack tile when items exist. OnInitialize runs a one-time startup choice to
 * keep or clear a saved label stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LabelPrinter.UI.Views.LabelReprinting;
using LabelPrinter.UI.Views.MainMenu;
using LabelPrinter.UI.Views.Settings;
using MobileApps.Common.Settings;
using MobileApps.Common.UI.Views.Authentication;
using MobileApps.Common.UI.Views.Branch;
using MobileApps.Common.UI.Views.InfoContact;
using MobileApps.Common.UI.Views.Workplace;
using MobileApps.Common.UIBase;
using MobileApps.Common.UIBase.WorkFlow;
using MobileApps.Common.WebAPI;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Controls;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels.MainMenu
{
    public class MainMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Set in OnAppearing from the settings repository and passed to the barcode and label
        /// stack pages; it stays null until the first OnAppearing completes.
        /// </summary>
        private DtoMobileSettings _mobileSettings;
        /// <summary>
        /// Reset after the first prompt so the keep-or-clear question is asked only once per
        /// instance.
        /// </summary>
        private bool _checkLabelStackAfterStart;
        private string _branch;
        private string _workplace;
        private string _operator;
        private string _system;

        public ObservableCollection<TileMenuItem> MenuItems { get; } = new ObservableCollection<TileMenuItem>();

        public MainMenuViewModel(bool checkLabelStackAfterStart)
        {
            _checkLabelStackAfterStart = checkLabelStackAfterStart;

            Title = Localize("AppInfo.Name");

            // Label print tile: runs BarcodeCaptureCommand, which picks the entry or scan page
            // from the loaded settings.
            MenuItems.Add(new TileMenuItem
            {
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                FaIcon = "fal fa-tags",
                Text = Localize("Tile.LabePrint"),
                TextColor = (Color)Application.Current.Resources["LightTextColor"],
                Command = new Command(async () =>
                {
                    await ProxyCommand(BarcodeCaptureCommand);
                })
            });

            // Label stack tile starts disabled; OnAppearing enables it when the printing model
            // holds stack items.
            MenuItems.Add(new TileMenuItem
            {
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                FaIcon = "fab fa-stack-overflow",
                Enabled = false,
                Text = Localize("Tile.LabelStack"),
                TextColor = (Color)Application.Current.Resources["LightTextColor"],
                Command = new Command(async () =>
                {
                    var command = new BlockingCommand(async () =>
                    {
                        await Navigation.PushAsync(new LabelStackPage(_mobileSettings));
                    }, this);
                    await ProxyCommand(command);
                })
            });

            MenuItems.Add(new TileMenuItem
            {
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                FaIcon = "fal fa-map-marker",
                Text = Localize("Tile.Workplace"),
                TextColor = (Color)Application.Current.Resources["LightTextColor"],
                Command = new Command(async () =>
                {
                    var command = new BlockingCommand(async () =>
                    {
                        await Navigation.PushAsync(new WorkplacePage());
                    }, this);
                    await ProxyCommand(command);
                })
            });
            MenuItems.Add(new TileMenuItem
            {
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                FaIcon = "fal fa-building",
                Text = Localize("Tile.Branch"),
                TextColor = (Color)Application.Current.Resources["LightTextColor"],
                Command = new Command(async () =>
                {
                    var command = new BlockingCommand(async () =>
                    {
                        // BranchPage receives a callback whose result decides whether the branch
                        // change may proceed.
                        await Navigation.PushAsync(new BranchPage(async () =>
                            {
                                // An empty label stack lets the change go ahead without asking.
                                if (!App.LabelPrintingModel.LabelStackItems.Any()) return true;

                                // Cancel returns false and keeps both the branch and the stack;
                                // Yes falls through and empties the stack before allowing the
                                // change.
                                if (!await DisplayCustomAlert(Localize("Common.Warning"),
                                    Localize("Branch.LabelStackWarning"), Localize("Common.Yes"),
                                    Localize("Common.Cancel"))) return false;

                                App.LabelPrintingModel.Clear();
                                return true;
                            }
                        ));
                    }, this);
                    await ProxyCommand(command);
                })
            });
            MenuItems.Add(new TileMenuItem
            {
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                FaIcon = "fal fa-info-circle",
                Text = Localize("Tile.InfoContact"),
                TextColor = (Color)Application.Current.Resources["LightTextColor"],
                Command = new Command(async () =>
                {
                    var command = new BlockingCommand(async () =>
                    {
                        await Navigation.PushAsync(new InfoContactPage());
                    }, this);
                    await ProxyCommand(command);
                })
            });

            MenuItems.Add(new TileMenuItem
            {
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                FaIcon = "fal fa-cog",
                Text = Localize("Tile.Settings"),
                TextColor = (Color)Application.Current.Resources["LightTextColor"],
                Command = new Command(async () =>
                {
                    var command = new BlockingCommand(async () =>
                    {
                        await Navigation.PushAsync(new SettingsPage());
                    }, this);
                    await ProxyCommand(command);
                })
            });
        }

        protected override async Task OnInitialize()
        {
            // Runs only when the constructor asked for the check and the persisted label stack has
            // entries.
            if (_checkLabelStackAfterStart && App.AppSettings.LabelStack.Any())
            {
                _checkLabelStackAfterStart = false;

                if (await DisplayCustomAlert(Localize("Common.Information"),
                        Localize("MainMenu.KeepLabelStack"),
                        Localize("Common.Keep"),
                        Localize("Common.Clear")))
                {
                    // Keep reuses the persisted stack as the live stack items; Clear empties the
                    // printing model instead.
                    App.LabelPrintingModel.LabelStackItems = App.AppSettings.LabelStack;
                }
                else
                {
                    App.LabelPrintingModel.Clear();
                }
            }
        }

        public override async Task OnAppearing()
        {
            if (Application.Current is ApplicationBase app)
            {
                // Formats the branch as name followed by number in brackets, e.g. name "North" and
                // number 7 give "North (7)".
                Branch = $"{app.SharedAppSettings.BranchName} ({app.SharedAppSettings.BranchNumber})";
                // Null values become empty strings; the Workplace setter then swaps an empty value
                // for a localized placeholder.
                Workplace = app.SharedAppSettings.Workplace ?? string.Empty;
                Operator = app.AuthenticatedUserName ?? string.Empty;
                System = ConnectivitySettings.SystemName ?? string.Empty;
            }

            var repo = new SettingsRepository(ConnectivitySettings.MobileDeviceManagementEndpoint);
            // Fetched on every appearance, so pages opened afterwards get the most recently loaded
            // settings.
            _mobileSettings = await repo.GetMobileSettings();

            await BeginInvokeOnMainThreadAsync(() =>
            {
                // Finds the tile by comparing its text with the same localized key used when it
                // was created.
                var labelStack = MenuItems.FirstOrDefault(i => i.Text.Equals(Localize("Tile.LabelStack")));

                if (labelStack != null)
                {
                    // Changes the tile's state on the main thread, so it reflects stack items
                    // added or cleared on other pages when the menu reappears.
                    labelStack.Enabled = App.LabelPrintingModel.LabelStackItems.Any();
                }
            });
        }

        public string Branch
        {
            get => _branch;
            set
            {
                if (string.Equals(_branch, value, StringComparison.Ordinal)) return;
                _branch = value;
                OnPropertyChanged(nameof(Branch));
            }
        }

        public string Workplace
        {
            get => _workplace;
            set
            {
                if (string.Equals(_workplace, value, StringComparison.Ordinal)) return;
                // Null or empty input is stored as the localized "Default.EmptyWorkplace" text, so
                // the header never shows a blank workplace.
                _workplace = !string.IsNullOrEmpty(value) ? value : Localize("Default.EmptyWorkplace");
                OnPropertyChanged(nameof(Workplace));
            }
        }

        public string Operator
        {
            get => _operator;
            set
            {
                if (string.Equals(_operator, value, StringComparison.Ordinal)) return;
                _operator = value;
                OnPropertyChanged(nameof(Operator));
            }
        }

        public string System
        {
            get => _system;
            set
            {
                if (string.Equals(_system, value, StringComparison.Ordinal)) return;
                _system = value;
                OnPropertyChanged(nameof(System));
            }
        }

        #region properties

        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private bool _commandExecuting;

        public bool CommandExecuting
        {
            get => _commandExecuting;
            set
            {
                if (_commandExecuting == value) return;
                _commandExecuting = value;
                OnPropertyChanged(nameof(CommandExecuting));
            }
        }
        #endregion

        #region commands

        /// <summary>
        /// The getter builds a new BlockingCommand each time it is read; the tile reads it on every
        /// tap.
        /// </summary>
        public ICommand BarcodeCaptureCommand => new BlockingCommand(async () =>
        {
            try
            {

                // EnterLabelAndPrint opens manual entry; any other capture mode opens the scanner
                // page.
                if (_mobileSettings.LabelPrinterSettings.ViewBarcodeCapture == DtoViewBarcodeCapture.EnterLabelAndPrint)
                {
                    await Navigation.PushAsync(new BarcodeEnterPage(_mobileSettings));
                }
                else
                {
                    await Navigation.PushAsync(new BarcodeScanPage(_mobileSettings));
                    
                }

            }
            catch (Exception)
            {
                //Ignore
            }
        }, this);


        /// <summary>
        /// CommandExecuting only guards re-entry while Execute runs synchronously; the async body
        /// of a BlockingCommand may still be running after the flag is reset, so the tiles'
        /// commands have this view model as owner and none starts while another one runs.
        /// </summary>
        public async Task ProxyCommand(ICommand command)
        {
            // A tap that arrives while the flag is set is dropped without queuing.
            if (CommandExecuting)
                return;

            CommandExecuting = true;
            command.Execute(null);
            CommandExecuting = false;
        }
        #endregion

        /// <summary>
        /// Clears the stored workplace and replaces the whole main page with a one-step workflow in
        /// which choosing a workplace is optional.
        /// </summary>
        private void StartWorkFlowSelection()
        {
            (Application.Current as ApplicationBase).SharedAppSettings.Workplace = null;

            Application.Current.MainPage = new WorkFlowNavigation(new List<WorkFlowStep>
            {
                new WorkFlowStep
                {
                    Required = false,
                    ShallDisplay = () => Task.FromResult(true),
                    Views = {new WorkplacePage()}
                },
            }, () => new NavigationPage(new MainMenuPage(false)));
        }
    }
}
