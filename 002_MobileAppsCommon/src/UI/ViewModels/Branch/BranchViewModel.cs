/*
 * Lets the user choose a branch from the server's list and stores that choice in the shared app
 * settings. OnInitialize loads the branches ordered by number into Branches while IsBusy is set.
 * OnAppearing preselects the branch that matches the stored number and name. NextCommand may
 * consult the optional validation function, then saves the selection and either advances the
 * workflow or pops the page. An Unauthorized load error is passed to the application's
 * HandleException; any other error shows an alert, and inside a workflow the load is retried after
 * the alert is dismissed.
 */
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Extensions;
using PRILALIN.RSB.Mobile.Shared.Dto;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MobileApps.Common.UI.ViewModels.Branch
{
    public class BranchViewModel : BaseViewModel
    {
        /// <summary>
        /// This callback is consulted by NextCommand only when the selection differs from the
        /// preselected branch; null means no check is made.
        /// </summary>
        private readonly Func<Task<bool>> _validationFunc;

        /// <summary>
        /// Holds the branch matched from the stored settings in OnAppearing, and NextCommand
        /// compares the current selection against it.
        /// </summary>
        private DtoBranch _currentBranch;
        private DtoBranch _selectedBranch;

        public ObservableCollection<DtoBranch> Branches { get; } = new ObservableCollection<DtoBranch>();

        public BranchViewModel(Func<Task<bool>> validationFunc = null)
        {
            _validationFunc = validationFunc;
        }

        protected override async Task OnInitialize()
        {
            await BeginInvokeOnMainThreadAsync(() => IsBusy = true);

            //Load branches
            var repository = new BranchRepository();
            try
            {
                var branchesResult = await repository.ListBranches()
                    .ConfigureAwait(false);
                // OrderBy is deferred, so the sorting actually runs when the loop on the main
                // thread enumerates it.
                var branches = branchesResult.OrderBy(b => b.Number);

                // Items are appended to whatever Branches already holds, because the collection is
                // not cleared first.
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    foreach (var branch in branches)
                    {
                        Branches.Add(branch);
                    }

                    OnPropertyChanged(nameof(Branches));
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // This 401 path falls through to the IsBusy reset at the end after the application
                // handler returns.
                if (ex is ServerErrorException error &&
                    error.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    //Redirect to Splash page and try to authenticate server user
                    await ((ApplicationBase) Current).HandleException(error);
                }
                else
                {
                    await BeginInvokeOnMainThreadAsync(async () =>
                    {
                        // Inside a workflow the single button is labelled as a retry, because the
                        // load is repeated after the alert.
                        var buttonText = IsInWorkflow ? Localize("Common.Retry") : Localize("Common.OK");
                        //Show an error dialog
                        await Current.MainPage.DisplayCustomAlert(
                            Localize("Common.Error"), ex.Message, buttonText);

                        if (!IsInWorkflow)
                        {
                            // Outside a workflow, the page is closed only after the user dismisses
                            // the alert.
                            await Navigation.PopAsync();
                        }
                    });

                    if (IsInWorkflow)
                    {
                        // The retry repeats until a load succeeds or a 401 occurs, showing one
                        // alert per failure. The return skips the IsBusy reset here because the
                        // nested call performs it.
                        await OnInitialize();
                        return;
                    }
                }
            }

            // always reset is busy while loading the branches
            await BeginInvokeOnMainThreadAsync(() => IsBusy = false);
        }

        public override async Task OnAppearing()
        {
            await BeginInvokeOnMainThreadAsync(() =>
            {
                // Preselection happens only when nothing is selected yet and the stored
                // BranchNumber is above -1. Both the number and the branch text must match; if
                // none does, _currentBranch and SelectedBranch stay null.
                if (SelectedBranch == null && Current is ApplicationBase appBase && appBase.SharedAppSettings.BranchNumber > -1)
                {
                    _currentBranch = Branches.FirstOrDefault(b => b.Number == appBase.SharedAppSettings.BranchNumber && b.Text.Equals(appBase.SharedAppSettings.BranchName));
                    SelectedBranch = _currentBranch;
                }

                // Raised on every appearance, even when the selection did not change.
                OnPropertyChanged(nameof(BranchSelected));
            });
        }

        public DtoBranch SelectedBranch
        {
            get
            {
                return _selectedBranch;
            }
            set
            {
                // The static object.Equals accepts null on either side, so clearing the selection
                // or setting it from null both work.
                if (Equals(_selectedBranch, value)) return;
                _selectedBranch = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(BranchSelected));
            }
        }

        public bool BranchSelected => SelectedBranch != null;

        public ICommand NextCommand
        {
            get
            {
                return new BlockingCommand(async () =>
                {
                    // For example, if the user keeps the preselected branch, or no validation
                    // function was given, validation is skipped entirely.
                    var success = _currentBranch == SelectedBranch || _validationFunc == null;
                    if (!success)
                    {
                        //NOTE: in single screen mode we ask the validation function for passing the view
                        success = await _validationFunc();
                    }

                    if (success)
                    {
                        // The choice is persisted only when Current is an ApplicationBase, but
                        // navigation below happens either way.
                        if (Current is ApplicationBase appSettingsApp)
                        {
                            appSettingsApp.SharedAppSettings.BranchNumber = SelectedBranch.Number;
                            appSettingsApp.SharedAppSettings.BranchName = SelectedBranch.Text;
                        }

                        if (IsInWorkflow)
                        {
                            await WorkflowNavigateNext();
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }
                    }
                }, this);
            }
        }
    }
}
