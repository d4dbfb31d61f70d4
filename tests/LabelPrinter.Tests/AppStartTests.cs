/*
 * Drives the app's start-up flow end to end through AppSession, which gives each test a new
 * back-end server and an empty data folder. Each test either starts the app and waits for a page,
 * or only creates the app object. It then checks the page shown, the main page's navigation and
 * the devices the server has recorded.
 */
using System.Linq;
using LabelPrinter.Host;
using MobileApps.Common.Settings;
using MobileApps.Common.UI.ViewModels.Provisioning;
using MobileApps.Common.UI.Views.Provisioning;
using MobileApps.Common.UIBase.WorkFlow;
using PRILALIN.Mobile.Platform.Controls;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    [Collection("App")]
    public class AppStartTests
    {
        [Fact]
        public void StartOnANewDeviceShowsProvisioningInTheWorkflow()
        {
            using var session = new AppSession();
            session.Start();
            var page = session.WaitFor<QRProvisioningPage>();
            // The provisioning page is pushed inside the workflow navigation, which is the app's
            // main page, and not shown modally over it.
            Assert.IsType<WorkFlowNavigation>(session.App.MainPage);
            Assert.Contains(page, session.App.MainPage.Navigation.NavigationStack);
        }

        [Fact]
        public void UnlicensedScannerShowsTheLicenceErrorAndThePageStays()
        {
            using var session = new AppSession();
            session.Start();
            session.WaitFor<QRProvisioningPage>();
            session.AcceptLicenceAlerts();
            // Waiting again after both licence dialogs are answered shows that dismissing them
            // leaves the provisioning page in place.
            session.WaitFor<QRProvisioningPage>();
        }

        [Fact]
        public void ManualProvisioningRefusesAnEmptyAddress()
        {
            using var session = new AppSession();
            session.Start();
            var page = session.WaitFor<QRProvisioningPage>();
            session.AcceptLicenceAlerts();
            HostPlatform.Run(() => ((QRProvisioningViewModel)page.BindingContext).EnterManualCommand.Execute(null));
            var manual = session.WaitFor<ManualProvisioningPage>();
            // Next is pressed with nothing typed into the address entry.
            HostPlatform.Run(() => ((ManualProvisioningViewModel)manual.BindingContext).NextCommand.Execute(null));
            HostPlatform.WaitIdle();
            var entry = AppSession.Descendants<ValidationEntry>(manual).Single();
            Assert.Equal(session.App.Localize("ManualProvisioning.EnterIPorHost"), entry.Placeholder);
            // No device reached the server and the manual page is still current, so the empty
            // address stopped the request before it was sent.
            Assert.Empty(session.Server.Devices);
            Assert.IsType<ManualProvisioningPage>(HostPlatform.CurrentPage);
        }
    
        [Fact]
        public void AnEndpointStoredInTheSharedSettingsIsKeptWhenTheAppIsCreated()
        {
            using var session = new AppSession();
            // The settings object is discarded at once; only its setter's effect matters, and the
            // app created next reads that value back.
            new SharedApplicationSettings { MobileWebserviceEndpoint = "http://127.0.0.2:53150/" };
            session.CreateAppWithoutStart();
            Assert.Equal("http://127.0.0.2:53150/", session.App.SharedAppSettings.MobileWebserviceEndpoint);
        }

        [Fact]
        public void StoredProvisioningLeadsThroughSignInToTheMainMenu()
        {
            using var session = new AppSession();
            session.StartAtMainMenu();
            // StoreProvisioning only writes local settings, so the one device the server holds was
            // recorded by the app's own calls during start-up and sign-in.
            Assert.Single(session.Server.Devices);
        }
    }
}
