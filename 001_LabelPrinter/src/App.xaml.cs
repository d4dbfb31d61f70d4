/*
 * Sets up the label printer app. On start, it replaces the main page with a WorkFlowNavigation
 * built from four ordered steps: device provisioning, operator sign-in, branch choice and
 * workplace choice. Each step has a ShallDisplay check and its pages, and a factory supplies a
 * NavigationPage over the main menu. The constructor loads the XAML resources before changing the
 * BottomButtonPadding style for iPhone X. Sleep and resume do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LabelPrinter.UI.Views.MainMenu;
using MobileApps.Common.UI.Views.Authentication;
using MobileApps.Common.UI.Views.Branch;
using MobileApps.Common.UI.Views.Provisioning;
using MobileApps.Common.UI.Views.Workplace;
using MobileApps.Common.UIBase;
using MobileApps.Common.UIBase.WorkFlow;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LabelPrinter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : ApplicationBase
    {
        public App()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because it reads the BottomButtonPadding
            // resource that the XAML load puts into the application's resources.
            CustomizeForiPhoneX();
        }

        protected override async Task OnStartAsync()
        {
            // Each start builds a fresh workflow with new page instances through Reset.
            Reset();
        }

        protected override async Task OnSleepAsync()
        {
        }

        protected override async Task OnResumeAsync()
        {
        }

        public void Reset()
        {
            // Current.MainPage is read as the last argument before this assignment replaces it, so
            // the workflow receives the page it is taking over from.
            MainPage = new WorkFlowNavigation(new List<WorkFlowStep>()
            {
                new WorkFlowStep()
                {
                    // Steps are listed in order, and each ShallDisplay delegate yields a
                    // Task<bool>; here true means the device is not yet provisioned.
                    Required = true,
                    ShallDisplay = async () => !(await CheckDeviceProvisioning()),
                    Views =
                    {
                        new QRProvisioningPage()
                    }
                },
                new WorkFlowStep()
                {
                    Required = true,
                    ShallDisplay = () => Task.FromResult(string.IsNullOrWhiteSpace((Application.Current as ApplicationBase).AppSettings.VolatileSettings.PasswordHashed)),
                    Views =
                    {
                        new OperatorAuthenticationPage(),
                        new OperatorAuthenticationResultPage()
                    }
                },
                new WorkFlowStep()
                {
                    Required = true,
                    ShallDisplay = GlobalSetting.Instance.SelectBranches,
                    Views =
                    {
                        new BranchPage()
                    }
                },
                new WorkFlowStep()
                {
                    Required = false,
                    ShallDisplay = GlobalSetting.Instance.SelectWorkplace,
                    Views =
                    {
                        new WorkplacePage(),
                        new WorkplaceResultPage()
                    }
                }
            },
            () =>
            {
                // Initialize the main page for this client app.

                return new NavigationPage(new MainMenuPage(true));
            }, Current.MainPage);
        }

        /// <summary>
        ///     Adjust the bottom margin for any button that uses the "BottomButtonPadding" style if this is an iPhoneX.
        /// </summary>
        private static void CustomizeForiPhoneX()
        {
            // The short-circuit means the iOS info service is only requested on iOS. Otherwise the
            // second platform entry of BottomButtonPadding gets a larger bottom margin,
            // 10,10,10,20.
            if (Device.RuntimePlatform != Device.iOS || !DependencyService.Get<PRILALIN.Mobile.Platform.Contracts.IiOSInfo>().IsIphoneX())
            {
                return;
            }

            ((OnPlatform<Thickness>)Application.Current.Resources.FirstOrDefault(k => k.Key.Equals("BottomButtonPadding")).Value).Platforms[1].Value = "10,10,10,20";
        }
    }
}
