/*
 * Base Xamarin.Forms page that builds its view model by reflection from a type and constructor
 * arguments, links it to this page and its navigation, and uses it as the binding context. The
 * page's appearing, disappearing and hardware back-button events are passed on to that view model,
 * and a binding context that is not a BaseViewModel throws NotImplementedException. On appearing,
 * it also turns the MasterDetailPage swipe gesture on or off. When EnableBackButtonOverride is
 * true, CustomBackButtonFunc decides on back navigation instead of the view model, and the page is
 * popped when it returns false.
 */
using System;
using System.Threading.Tasks;
using MobileApps.Localization;
using PRILALIN.Mobile.Platform.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileApps.Common.UIBase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseContentPage : ContentPage
    {
        /// <summary>
        /// Bindable so XAML or bindings can switch the back-button override; it defaults to false
        /// and binds two-way.
        /// </summary>
        public static readonly BindableProperty EnableBackButtonOverrideProperty =
            BindableProperty.Create(nameof(EnableBackButtonOverride), typeof(bool), typeof(BaseContentPage), false,
                BindingMode.TwoWay);

        private string mNavigationPageName;

        /// <summary>
        /// Called by OnBackButtonPressed when the override is on, and by CustomBackButtonAction;
        /// true keeps the page, false pops it with animation.
        /// </summary>
        public Func<Task<bool>> CustomBackButtonFunc;

        private bool mIsRootPage;

        private bool mIsGestureOnStackPageEnabled;


        /// <summary>
        /// Konstruktor BaseContentPage.
        /// </summary>
        /// <param name="viewModelType">Type of viewModelType should be typeof(ViewModelType)</param>
        /// <param name="viewModelContructorParameters">Constructor parameters for viewmodel</param>
        public BaseContentPage(Type viewModelType, params object[] viewModelContructorParameters)
        {
            // The type must derive from BaseViewModel and have a constructor matching the given
            // arguments, or Activator or the cast throws.
            var tModelInstance =
                (BaseViewModel) Activator.CreateInstance(viewModelType, viewModelContructorParameters);
            // The view model gets Navigation and the page before InitializeComponent and before it
            // becomes the BindingContext.
            tModelInstance.Navigation = Navigation;
            tModelInstance.Page = this;

            InitializeComponent();
            BindingContext = tModelInstance;

            // Falls back to the runtime class name, so a subclass LoginPage gets "LoginPage"
            // unless a name was already set.
            if (string.IsNullOrWhiteSpace(NavigationPageName))
                NavigationPageName = GetType().Name;
            // Shows the bracketed key as the title when the app is not a LocalizedApplication.
            NavigationPage.SetBackButtonTitle(this,
                (Application.Current as LocalizedApplication)?.Localize("Common.Back") ?? "[[Common.Back]]");
        }

        public string NavigationPageName
        {
            get => mNavigationPageName;
            set
            {
                // Ordinal comparison, so an unchanged value raises no change notification.
                if (string.Equals(mNavigationPageName, value, StringComparison.Ordinal))
                    return;
                mNavigationPageName = value;
                OnPropertyChanged(nameof(NavigationPageName));
            }
        }

        public bool EnableBackButtonOverride
        {
            get => (bool) GetValue(EnableBackButtonOverrideProperty);
            set
            {
                if (EnableBackButtonOverride == value)
                    return;

                SetValue(EnableBackButtonOverrideProperty, value);
                OnPropertyChanged(nameof(EnableBackButtonOverride));
            }
        }

        public bool IsRootPage
        {
            get => mIsRootPage;
            set
            {
                if (mIsRootPage == value)
                    return;

                mIsRootPage = value;
                OnPropertyChanged(nameof(IsRootPage));
            }
        }

        public bool IsGestureOnStackPageEnabled
        {
            get => mIsGestureOnStackPageEnabled;
            set
            {
                if (mIsGestureOnStackPageEnabled == value)
                    return;

                mIsGestureOnStackPageEnabled = value;
                OnPropertyChanged(nameof(IsGestureOnStackPageEnabled));
            }
        }

        public bool HasBackbutton => NavigationPage.GetHasBackButton(this);

        protected override void OnAppearing()
        {
            // The gesture is enabled when the page is a root page or explicitly allows it; this is
            // queued on the main thread and not awaited.
            this.BeginInvokeOnMainThreadAsync(() =>
            {
                if (Application.Current.MainPage is MasterDetailPage masterDetail)
                    masterDetail.IsGestureEnabled = IsRootPage || IsGestureOnStackPageEnabled;
            });

            base.OnAppearing();

            // Initialize finishes before the view model's OnAppearing, on a thread-pool task that
            // is not awaited, so the page can appear before either completes.
            if (BindingContext is BaseViewModel viewmodel)
                Task.Run(async () =>
                {
                    await viewmodel.Initialize().ConfigureAwait(false);
                    await viewmodel.OnAppearing().ConfigureAwait(false);
                });
            else
                throw new NotImplementedException("ViewModel muss von BaseViewModel erben");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (BindingContext is BaseViewModel viewmodel)
                Task.Run(async () => await viewmodel.OnDisappearing().ConfigureAwait(false));
            else
                throw new NotImplementedException("ViewModel muss von BaseViewModel erben");
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is overwritten in every branch that returns.
            var tResult = base.OnBackButtonPressed();

            if (BindingContext is BaseViewModel tViewmodel)
                if (EnableBackButtonOverride)
                {
                    // Returning true marks the press as handled right away; the custom function
                    // then decides later on the main thread.
                    tResult = true;
                    this.BeginInvokeOnMainThreadAsync(async () =>
                    {
                        if (!(await CustomBackButtonFunc())) await Navigation.PopAsync(true);
                    });
                }
                else
                {
                    // Without the override, the view model's answer decides whether the press
                    // counts as handled.
                    tResult = tViewmodel.OnBackButtonPressed();
                }
            else
                throw new NotImplementedException("ViewModel muss von BaseViewModel erben");

            return tResult;
        }

        /// <summary>
        /// Runs the same check-then-pop step as the override, for callers outside the hardware back
        /// button.
        /// </summary>
        public async Task CustomBackButtonAction()
        {
            if (!(await CustomBackButtonFunc()))
                await Navigation.PopAsync(true);
        }
    }
}
