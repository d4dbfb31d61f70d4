/*
 * Shows which operator has just been authenticated and then leaves the page. When the page
 * appears, the view model copies the authenticated user name and the user id from the running
 * ApplicationBase into two bindable properties. If the current application is not an
 * ApplicationBase, both properties keep their previous values. NextCommand either advances the
 * workflow or returns to the navigation root.
 */
using MobileApps.Common.UIBase;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApps.Common.UI.ViewModels.Authentication
{
    class OperatorAuthenticationResultViewModel : BaseViewModel
    {
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            var currentApplication = Current as ApplicationBase;
            if (currentApplication == null)
            {
                return;
            }

            OperatorName = currentApplication.AuthenticatedUserName;
            OperatorNo = currentApplication.SharedAppSettings.UserId;

            // The setters raise only when a value changes, so these unconditional raises make
            // bound labels refresh even when the values are the same as before.
            OnPropertyChanged(nameof(OperatorName));
            OnPropertyChanged(nameof(OperatorNo));
        }

        #region Backing fields
        private string _operatorName;
        private string _operatorNo;
        #endregion

        public string OperatorName
        {
            get
            {
                return _operatorName;
            }
            set
            {
                if (string.Equals(_operatorName, value, StringComparison.Ordinal))
                    return;

                _operatorName = value;
                OnPropertyChanged(nameof(OperatorName));
            }
        }

        public string OperatorNo
        {
            get
            {
                return _operatorNo;
            }
            set
            {
                if (string.Equals(_operatorNo, value, StringComparison.Ordinal))
                    return;

                _operatorNo = value;
                OnPropertyChanged(nameof(OperatorNo));
            }
        }

        public ICommand NextCommand
        {
            get
            {
                // A new Command is created on every read of the property.
                return new Command(async () =>
                {
                    if (IsInWorkflow)
                    {
                        await WorkflowNavigateNext();
                    }
                    else
                    {
                        // Outside a workflow, every page above the navigation root is popped, and
                        // the pop is animated.
                        await Navigation.PopToRootAsync(true);
                    }
                });
            }
        }

    }
}
