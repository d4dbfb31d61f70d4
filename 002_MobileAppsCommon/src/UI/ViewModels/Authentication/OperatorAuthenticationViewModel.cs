/*
 * Collects an operator number and password, authenticates them against the server and routes the
 * outcome. OnAppearing fills in the number from the shared app settings on the main thread.
 * NextCommand moves focus to the password field, and SendCommand runs OnSend through a
 * BlockingCommand. OnSend performs the repository call inside BlockLongRunningProcess and, on
 * success, either advances the workflow or pushes the result page. An Unauthorized server error
 * becomes localized ErrorText with AuthenticationFailed set, and any other MobileAppsException
 * goes to the application's HandleException.
 */
using MobileApps.Common.UI.Views.Authentication;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Extensions;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApps.Common.UI.ViewModels.Authentication
{
    /// <summary>
    /// ViewModel logic for the operator authentication page
    /// </summary>
    public class OperatorAuthenticationViewModel : BaseViewModel
    {
        #region Backing fields

        private string _errorText;
        private bool _authenticationFailed;
        private string _operatorNumber;
        private string _operatorPassword;

        #endregion

        public OperatorAuthenticationViewModel()
        {
        }

        public override async Task OnAppearing()
        {
            // If Current is not an ApplicationBase, the null-conditional yields null, so
            // OperatorNumber is cleared and OperatorSelected becomes false.
            await BeginInvokeOnMainThreadAsync(() =>
            {
                //reset operator number
                OperatorNumber = (Current as ApplicationBase)?.SharedAppSettings.UserId;

                // These are raised even when the assignment left the value unchanged, so bindings
                // refresh every time the page appears.
                OnPropertyChanged(nameof(OperatorNumber));
                OnPropertyChanged(nameof(OperatorSelected));
            });
        }

        /// <summary>
        /// Gets or sets the error text
        /// </summary>
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                if (string.Equals(_errorText, value, StringComparison.Ordinal))
                    return;

                _errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        /// <summary>
        /// Gets or sets if authentication failed
        /// </summary>
        public bool AuthenticationFailed
        {
            get
            {
                return _authenticationFailed;
            }
            set
            {
                if (_authenticationFailed == value)
                    return;

                _authenticationFailed = value;
                OnPropertyChanged(nameof(AuthenticationFailed));
            }
        }

        /// <summary>
        /// Gets or sets the operator number
        /// </summary>
        public string OperatorNumber
        {
            get
            {
                return _operatorNumber;
            }
            set
            {
                if (string.Equals(_operatorNumber, value, StringComparison.Ordinal))
                    return;

                _operatorNumber = value;
                OnPropertyChanged(nameof(OperatorNumber));
                // OperatorSelected is derived from the number, so it is announced whenever the
                // number changes.
                OnPropertyChanged(nameof(OperatorSelected));
            }
        }

        public bool OperatorSelected
        {
            get
            {
                // A number made only of whitespace counts as not selected: "  " gives false.
                return !string.IsNullOrWhiteSpace(_operatorNumber);
            }
        }

        /// <summary>
        /// Gets or sets the operator password
        /// </summary>
        public string OperatorPassword
        {
            get
            {
                return _operatorPassword;
            }
            set
            {
                if (string.Equals(_operatorPassword, value, StringComparison.Ordinal))
                    return;

                _operatorPassword = value;
                OnPropertyChanged(nameof(OperatorPassword));
            }
        }

        public Command NextCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The control is looked up by its x:Name; if no ExtendedEntry has that name,
                    // the command does nothing.
                    var passwordEntry = Page.Content.FindByName<ExtendedEntry>("PasswordEntry");
                    passwordEntry?.Focus();
                });
            }
        }

        /// <summary>
        /// Command for the send button
        /// </summary>
        public ICommand SendCommand
        {
            get
            {
                return new BlockingCommand(OnSend, this);
            }
        }

        /// <summary>
        /// Tries to authenticate the user via server API
        /// </summary>
        public async Task OnSend()
        {
            // Only the failure flag is reset before each attempt; ErrorText keeps the old message
            // until another Unauthorized error replaces it.
            AuthenticationFailed = false;

            await BlockLongRunningProcess(async () =>
            {
                var authenticationRepository = new AuthenticationRepository();
                try
                {
                    // Because of ConfigureAwait(false), the code after this await may continue on
                    // a thread-pool thread rather than the UI thread.
                    var result = await authenticationRepository.Authenticate(OperatorNumber, OperatorPassword)
                        .ConfigureAwait(false);
                    // A false result ends the attempt without navigation or error text, so the
                    // page simply stays as it is.
                    if (result)
                    {
                        if (IsInWorkflow)
                        {
                            await WorkflowNavigateNext();
                            // Returning here skips pushing OperatorAuthenticationResultPage, so
                            // workflow mode never shows the result page from this method.
                            return;
                        }

                        await NavigateNext(new OperatorAuthenticationResultPage());
                    }
                }
                catch (MobileAppsException mex)
                {
                    // Only a 401 from the server is shown on the page, and its message comes from
                    // the exception's TranslationKey.
                    if (mex is ServerErrorException error && error.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        ErrorText = Localize(error.TranslationKey);
                        AuthenticationFailed = true;
                    }
                    else
                    {
                        // Exceptions not derived from MobileAppsException are not caught here and
                        // propagate out of the lambda to BlockLongRunningProcess.
                        await ((ApplicationBase)Current).HandleException(mex);
                    }
                }
            }).ConfigureAwait(false);
        }
    }
}
