/*
 * A view model base that binds to one BaseContentPage and reads IsBusy and Title straight from
 * that page rather than storing them. It runs navigation on the main thread through the page,
 * offers lifecycle hooks for subclasses to override, and validates ValidationEntry controls in the
 * page's tree. Its UI helpers hand work to the running ApplicationBase when there is one. Page
 * must be assigned before IsBusy, Title, form validation or any main-thread helper is used,
 * because each of these dereferences it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using MobileApps.Common.UIBase.WorkFlow;
using MobileApps.Common.WebAPI.Exceptions;

using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileApps.Common.UIBase
{
    public class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private INavigation _navigation;

        public INavigation Navigation
        {
            get { return _navigation; }
            set
            {
                if (object.Equals(_navigation, value)) return;
                _navigation = value;
                OnPropertyChanged();
            }
        }

        private BaseContentPage _page;

        public BaseContentPage Page
        {
            get { return _page; }
            set
            {
                if (object.Equals(_page, value)) return;
                // IsBusy and Title are read through Page, so changing the page also changes their
                // values; notifications for them are raised along with Page so bindings refresh.
                _page = value;
                OnPropertyChanged(nameof(IsBusy));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(Page));
            }
        }

        public bool IsBusy
        {
            // Reads and writes go through Page, so they require a non-null Page.
            get { return Page.IsBusy; }
            set
            {
                if (IsBusy == value) return;

                Page.IsBusy = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get { return Page.Title; }
            set
            {
                // Uses an ordinal comparison, so a title that differs only in case still counts as
                // a change and raises the notification.
                if (string.Equals(Title, value, StringComparison.Ordinal)) return;
                Page.Title = value;
                OnPropertyChanged();
            }
        }

        private string _customIcon = "hamburger.png";
        public string CustomIcon
        {
            get { return _customIcon; }
            set
            {
                if (string.Equals(_customIcon, value, StringComparison.Ordinal)) return;
                _customIcon = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only while the application's main page is a WorkFlowNavigation. The other workflow
        /// helpers rely on the same check.
        /// </summary>
        public bool IsInWorkflow => Application.Current.MainPage is WorkFlowNavigation;

        protected Application Current => Application.Current;

        bool _initialized;

        internal async Task Initialize()
        {
            // The flag is set only after OnInitialize finishes. If OnInitialize throws, the flag
            // stays false and a later Initialize call runs it again.
            if (!_initialized)
            {
                await OnInitialize();
                _initialized = true;
            }
        }

        protected virtual async Task OnInitialize()
        {
        }

        public virtual async Task OnAppearing()
        {
        }

        public virtual async Task OnDisappearing()
        {
        }

        public virtual async Task OnStart()
        {

        }

        public virtual async Task OnResume()
        {

        }

        public virtual async Task OnSleep()
        {

        }

        /// <returns><c>true</c>, to prevent navigation, <c>false</c> otherwise.</returns>
        public virtual bool OnBackButtonPressed()
        {
            return false;
        }

        protected Task<T> Navigate<T>() where T : BaseContentPage
        {
            return BeginInvokeOnMainThreadAsync(async () =>
            {
                // Activator.CreateInstance needs a public parameterless constructor on T, or it
                // throws.
                Page page = (Page)Activator.CreateInstance(typeof(T));

                NavigationPage np = new NavigationPage(page);

                // With a MasterDetailPage as the main page, only its Detail is swapped, so the
                // menu stays. Otherwise the whole main page is replaced. Either way the new
                // NavigationPage starts with a stack holding just this page.
                if (Application.Current.MainPage is MasterDetailPage)
                {
                    ((MasterDetailPage)Application.Current.MainPage).Detail = np;
                }
                else
                {
                    Application.Current.MainPage = np;
                }

                return page as T;
            });
        }

        public async Task WorkflowNavigateNext()
        {
            // Does nothing unless a workflow is the main page.
            if (Application.Current.MainPage is WorkFlowNavigation p)
            {
                await p.NavigateNext(false);
            }
        }

        public async Task NavigateNext(BaseContentPage page)
        {
            await BeginInvokeOnMainThreadAsync(async () =>
            {
                await Navigation.PushAsync(page);
            });
        }

        public async Task NavigateBack()
        {
            await BeginInvokeOnMainThreadAsync(async () =>
            {
                await Navigation.PopAsync();
            });
        }

        protected bool IsParentPage<T>()
        {
            // Returns true only when the topmost page of type T sits directly below the top page.
            // For stack [A, T, B], Count 3 minus index 1 gives 2, so it is true. For [T, B, C], 3
            // minus 0 gives 3, so it is false.
            var parentPage = Navigation.NavigationStack.LastOrDefault(page => page is T);
            if (parentPage != null)
            {
                int parentPageIndex = Navigation.NavigationStack.IndexOf(parentPage);
                if (Navigation.NavigationStack.Count() - parentPageIndex == 2) return true;
            }
            return false;
        }

        protected bool ValidateForms(string formName = null)
        {
            Element formElement = Page.Content;

            // Blank or whitespace names validate the whole page content; otherwise only the named
            // element's subtree is checked.
            if (!string.IsNullOrWhiteSpace(formName))
                formElement = Page.Content.FindByName<Element>(formName);

            return ValidateElementRecursive(formElement);
        }

        private bool ValidateElementRecursive(Element el)
        {
            //found element for validation, so validate it
            if (el is ValidationEntry ve)
            {
                // A ValidationEntry ends the descent, so its own logical children are not visited.
                return ve.Validate();
            }

            //container element, so check the child elements recursively if they need validation
            bool valid = true;
            foreach (var childelement in el.LogicalChildren)
            {
                // The recursive call comes before && so every child is still validated after an
                // earlier one fails. For children [invalid, valid], both Validate calls run and
                // the result is false.
                valid = ValidateElementRecursive(childelement) && valid;
            }
            return valid;
        }

        #region MDA UI Helpers

        protected async Task BlockLongRunningProcess(Func<Task> action, string message = null, int afterSeconds = 1, bool asPopup = true)
        {
            // These helpers act only when the current Application is an ApplicationBase. Otherwise
            // BlockUI and UnBlockUI do nothing and BlockLongRunningProcess skips the action.
            if (Application.Current is ApplicationBase app)
            {
                await app.BlockLongRunningProcess(action, message, afterSeconds, asPopup);
            }
        }

        protected void BlockUI(string message = null, bool asPopup = true)
        {
            if (Application.Current is ApplicationBase app)
            {
                app.BlockUI(message, asPopup);
            }
        }

        protected void UnBlockUI()
        {
            if (Application.Current is ApplicationBase app)
            {
                app.UnBlockUI();
            }
        }

        protected string Localize(string key)
        {
            if (Application.Current is ApplicationBase app)
            {
                return app.Localize(key);
            }
            // Without an ApplicationBase the key itself comes back as the text.
            return key;
        }
        #endregion

        #region Extensions Methods

        /// <summary>
        /// Each of these wrappers depends on Page being set.
        /// </summary>
        protected Task<T> BeginInvokeOnMainThreadAsync<T>(Func<Task<T>> a) => Page.BeginInvokeOnMainThreadAsync(a);

        protected Task<bool> BeginInvokeOnMainThreadAsync(Func<Task> a) => Page.BeginInvokeOnMainThreadAsync(a);

        protected Task BeginInvokeOnMainThreadAsync(Action a) => Page.BeginInvokeOnMainThreadAsync(a);

		protected Task<bool> DisplayCustomAlert (string title, string message, string accept, string cancel) => Page.DisplayCustomAlert (title, message, accept, cancel);
		protected Task DisplayCustomAlert (string title, string message, string cancel) => Page.DisplayCustomAlert (title, message, cancel);

        #endregion

        public async Task HandleException(MobileAppsException ex, Func<Task> retryCallback = null)
        {
            // Without an ApplicationBase the exception is dropped and retryCallback is never
            // called.
            if (Application.Current is ApplicationBase app)
            {
                await app.HandleException(ex, retryCallback);
            }
        }

        #region Interfaces

        #region INotifyPropertyChanged Implementation

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this without
        /// an argument.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion
    }
}
