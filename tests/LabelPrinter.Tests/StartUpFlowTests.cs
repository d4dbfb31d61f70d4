/*
 * Drives the whole app through AppSession against its test server, from a fresh or seeded device
 * up to the main menu. Each test opens a session, may store a provisioning, and starts the app. It
 * then walks the pages in order, waiting for each with WaitFor, tapping named buttons, scanning QR
 * text and answering alerts. Finally it checks what the server recorded and what
 * ConnectivitySettings or SharedAppSettings hold. The tests share the "App" xUnit collection, so
 * they do not run in parallel with each other while reading these static settings.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using HsmServer;
using LabelPrinter.Host;
using LabelPrinter.UI.ViewModels.MainMenu;
using LabelPrinter.UI.Views.MainMenu;
using MobileApps.Common.Settings;
using MobileApps.Common.UI.ViewModels.Authentication;
using MobileApps.Common.UI.Views.Authentication;
using MobileApps.Common.UI.Views.Branch;
using MobileApps.Common.UI.Views.Provisioning;
using MobileApps.Common.UI.Views.Workplace;
using MobileApps.Common.WebAPI;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    /// <summary>The start-up flow's jobs: provisioning, operator sign-in, branch, workplace, token renewal.</summary>
    [Collection("App")]
    public class StartUpFlowTests
    {
        [Fact]
        public void ManualProvisioningListsTheSystemsAndProvisionsTheChosenOne()
        {
            using var session = new AppSession();
            var manual = OpenManualEntry(session);
            var picker = Connect(session, manual, AppSession.Address);
            // The system list loads asynchronously after Connect, so the picker is polled for up
            // to 10 seconds.
            Assert.True(SpinWait.SpinUntil(() => picker.Items.Count > 0, 10000));
            Assert.Equal(new[] { "Test system Nord", "Test system Sued" }, picker.Items);
            HostPlatform.Run(() => picker.SelectedIndex = 1);
            session.Tap(manual, "AcceptSystem");
            session.WaitFor<OperatorAuthenticationPage>();
            // Index 1 picks the second system, which the test expects the server to register as
            // SYS2 and the app to store by its name.
            Assert.Equal("SYS2", session.Server.Devices.Single().SystemTID);
            Assert.Equal("Test system Sued", ConnectivitySettings.SystemName);
        }

        [Fact]
        public void ManualProvisioningWhereNothingListensShowsTheNoConnectionAlertAboveTheSpinner()
        {
            using var session = new AppSession();
            var manual = OpenManualEntry(session);
            // Nothing listens at this address. The alert is answered with OK, and the app must
            // come back to the manual entry page, where connecting to the real address still loads
            // the systems.
            Connect(session, manual, "127.0.0.3");
            session.Answer(session.App.Localize("ProvisioningServiceNoConnection"), session.App.Localize("Common.OK"));
            Assert.True(SpinWait.SpinUntil(() => HostPlatform.CurrentPage == manual, 10000), $"saw {HostPlatform.CurrentPage?.GetType().Name}");
            var picker = Connect(session, manual, AppSession.Address);
            Assert.True(SpinWait.SpinUntil(() => picker.Items.Count > 0, 10000));
        }

        [Fact]
        public void AStoredProvisioningAnsweredWithAnotherSigningKeyIsRefusedUntilTheUserProvisionsAgain()
        {
            using var session = new AppSession();
            session.StoreProvisioning(branch: 20);
            // Overwrites the stored signing key with a fresh self-signed certificate, valid from a
            // day ago to a day ahead, so the server's signed answers no longer match it.
            using (var rsa = RSA.Create(2048))
                ConnectivitySettings.SigningKey = Convert.ToBase64String(new CertificateRequest("CN=other", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                    .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)).Export(X509ContentType.Cert));
            session.Start();
            // The refusal alert is matched by a fragment of its message, and choosing
            // RestartProvisioning leads back to QR provisioning.
            session.Answer("IDX10", session.App.Localize("RestartProvisioning"));
            var page = session.WaitFor<QRProvisioningPage>();
            session.AcceptLicenceAlerts();
            session.Scan(Scanner(page), ProvisioningQr("SYS1"));
            session.WaitFor<OperatorAuthenticationPage>();
            // After provisioning again, the stored key is the server's own certificate in Base64.
            Assert.Equal(Convert.ToBase64String(session.Server.Certificate.Export(X509ContentType.Cert)), ConnectivitySettings.SigningKey);
        }

        /// <summary>A new device: past the scanner's licence alerts to the manual entry page.</summary>
        static ManualProvisioningPage OpenManualEntry(AppSession session)
        {
            session.Start();
            var page = session.WaitFor<QRProvisioningPage>();
            session.AcceptLicenceAlerts();
            session.Tap(page, "Common.ManualEntry");
            return session.WaitFor<ManualProvisioningPage>();
        }

        /// <summary>Types the address and taps Connect; gives the system picker.</summary>
        static ExtendedPicker Connect(AppSession session, ManualProvisioningPage manual, string address)
        {
            // Text is set through HostPlatform.Run. The page is expected to hold exactly one entry
            // and one picker.
            HostPlatform.Run(() => AppSession.Descendants<ValidationEntry>(manual).Single().Text = address);
            session.Tap(manual, "Connect");
            return AppSession.Descendants<ExtendedPicker>(manual).Single();
        }

        [Fact]
        public void QrProvisioningProvisionsTheScannedSystem()
        {
            using var session = new AppSession();
            session.Start();
            var page = session.WaitFor<QRProvisioningPage>();
            session.AcceptLicenceAlerts();
            session.Scan(Scanner(page), ProvisioningQr("SYS2"));
            session.WaitFor<OperatorAuthenticationPage>();
            Assert.Equal("SYS2", session.Server.Devices.Single().SystemTID);
            Assert.Equal("Test system Sued", ConnectivitySettings.SystemName);
            // The management endpoint is built from the scanned HsmIp and port 53150.
            Assert.Equal($"http://{AppSession.Address}:53150/", ConnectivitySettings.MobileDeviceManagementEndpoint);
        }

        [Fact]
        public void ProvisioningErrorFromTheServerIsShownAndARetryGoesOn()
        {
            using var session = new AppSession();
            session.Start();
            var page = session.WaitFor<QRProvisioningPage>();
            session.AcceptLicenceAlerts();
            session.Scan(Scanner(page), ProvisioningQr("SYS9"));
            // Answer returns the full alert message, which is checked here. Cancel returns to the
            // QR page without registering a device.
            Assert.Equal("The device could not be registered (error 1): Unknown system 'SYS9'",
                session.Answer("Unknown system", session.App.Localize("Common.Cancel")));
            session.WaitFor<QRProvisioningPage>();
            Assert.Empty(session.Server.Devices);

            session.Scan(Scanner(page), ProvisioningQr("SYS9"));
            // The system is added to the server's data after the second scan but before Retry is
            // answered, so the retried request is the one that succeeds.
            session.Server.Data.Systems.Add(new SystemEntry { Tid = "SYS9", Name = "Test system Neu" });
            session.Answer("Unknown system", session.App.Localize("Common.Retry"));
            session.WaitFor<OperatorAuthenticationPage>();
            Assert.Equal("SYS9", session.Server.Devices.Single().SystemTID);
        }

        [Fact]
        public void SignInShowsTheRefusalInlineAndTheOperatorAfterTheRightPassword()
        {
            using var session = new AppSession();
            session.StoreProvisioning(branch: 20);
            session.Start();
            var page = session.SignIn("1002", "wrong");
            // A wrong password keeps the sign-in page open and shows the localized Exception_11002
            // text on a visible label.
            Assert.True(SpinWait.SpinUntil(() => AppSession.Descendants<Label>(page).Any(l => l.IsVisible && l.Text == session.App.Localize("Exception_11002")), 10000));
            Assert.IsType<OperatorAuthenticationPage>(HostPlatform.CurrentPage);

            session.SignIn("1002", "secret");
            var result = session.WaitFor<OperatorAuthenticationResultPage>();
            Assert.True(SpinWait.SpinUntil(() => AppSession.Descendants<Label>(result).Any(l => l.Text == "Erika Beispiel"), 10000));
            Assert.Equal("1002", session.App.SharedAppSettings.UserId);
        }

        [Fact]
        public void BranchPickerListsTheServersBranchesAndStoresTheChoice()
        {
            using var session = new AppSession();
            // With no stored branch, the flow goes from the operator result to BranchPage. Where
            // branch 20 is stored, as in the workplace test, the flow goes straight to
            // WorkplacePage.
            session.StoreProvisioning(branch: null);
            session.Start();
            session.SignIn("1001", "1234");
            session.Tap(session.WaitFor<OperatorAuthenticationResultPage>(), "ApplyOperator");
            var page = session.WaitFor<BranchPage>();
            var picker = AppSession.Descendants<ExtendedPicker>(page).Single();
            Assert.True(SpinWait.SpinUntil(() => picker.Items.Count > 0, 10000));
            Assert.Equal(new[] { "Filiale Hamburg (10)", "Filiale Bremen (20)", "Filiale Kiel (30)", "Filiale Luebeck (40)" }, picker.Items);
            // Index 2 is "Filiale Kiel (30)", so number 30 and name "Filiale Kiel" are expected to
            // be stored.
            HostPlatform.Run(() => picker.SelectedIndex = 2);
            session.Tap(page, "ApplyBranch");
            session.WaitFor<WorkplacePage>();
            // The workplace page has a scanner, so its licence alerts are accepted here, as on the
            // provisioning page.
            session.AcceptLicenceAlerts();
            Assert.Equal(30, session.App.SharedAppSettings.BranchNumber);
            Assert.Equal("Filiale Kiel", session.App.SharedAppSettings.BranchName);
        }

        [Fact]
        public void WorkplaceQrCodeIsStoredAndTheMainMenuShowsTheHeader()
        {
            using var session = new AppSession();
            session.StoreProvisioning(branch: 20);
            session.Start();
            session.SignIn("1001", "1234");
            session.Tap(session.WaitFor<OperatorAuthenticationResultPage>(), "ApplyOperator");
            var page = session.WaitFor<WorkplacePage>();
            session.AcceptLicenceAlerts();
            session.Scan(Scanner(page), "{\"Workplace\":\"PRN-07\"}");
            session.Tap(session.WaitFor<WorkplaceResultPage>(), "Workplace.Accept");
            var menu = (MainMenuViewModel)session.WaitFor<MainMenuPage>().BindingContext;
            // The header fields fill asynchronously, and System is polled as the sign that they
            // are set.
            Assert.True(SpinWait.SpinUntil(() => menu.System != null, 10000));
            Assert.Equal("PRN-07", session.App.SharedAppSettings.Workplace);
            Assert.Equal(new[] { "PRN-07", "Filiale Bremen (20)", "Max Muster", "Test system Nord" },
                new[] { menu.Workplace, menu.Branch, menu.Operator, menu.System });
        }

        [Fact]
        public void ARepositoryFetchesTheTokenAgainWhenItHasExpired()
        {
            using var session = new AppSession();
            // A two-second token lifetime lets the token run out during the test. The wait below
            // ends once ValidToken has been cleared to null.
            session.Server.TokenLifetime = TimeSpan.FromSeconds(2);
            session.StartAtMainMenu();
            var expired = ProvisioningRepository.ValidToken;
            Assert.True(SpinWait.SpinUntil(() => ProvisioningRepository.ValidToken == null, 10000));
            // The lifetime is raised again before the repository call, so the fetched token stays
            // valid for the asserts.
            session.Server.TokenLifetime = TimeSpan.FromHours(1);
            var branches = HostPlatform.Run(() => new BranchRepository().ListBranches());
            Assert.Equal(4, branches.Count);
            Assert.NotNull(ProvisioningRepository.ValidToken);
            // A non-null token that differs from the expired one shows that ListBranches fetched a
            // new token.
            Assert.NotEqual(expired, ProvisioningRepository.ValidToken);
        }

        /// <summary>
        /// Builds the provisioning QR JSON with a fixed HsmId, the session address as the only
        /// HsmIp entry, and the given system id. The doubled braces are literal braces in the
        /// interpolated string.
        /// </summary>
        static string ProvisioningQr(string system) =>
            $"{{\"HsmId\":\"6f1c2a4e-3b7d-4e21-9a55-0c8d7e2f4b10\",\"HsmIp\":[\"{AppSession.Address}\"],\"System\":\"{system}\"}}";

        /// <summary>
        /// Each page that scans is expected to hold exactly one scanner view.
        /// </summary>
        static BaseScannerView Scanner(Page page) => AppSession.Descendants<BaseScannerView>(page).Single();
    }
}
