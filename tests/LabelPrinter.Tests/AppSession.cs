using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HsmServer;
using LabelPrinter.Host;
using LabelPrinter.UI.Views.MainMenu;
using MobileApps.Common.Settings;
using MobileApps.Common.UI.ViewModels.Authentication;
using MobileApps.Common.UI.Views.Authentication;
using MobileApps.Common.UI.Views.Workplace;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    /// <summary>The app and the back-end stand-in share static state, so their tests run one after another.</summary>
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection { }

    /// <summary>
    /// The app in the host, as Program starts it, against a fresh back-end stand-in on port 53150 of a loopback address
    /// (the app puts port 53150 after a typed or scanned address; LABELPRINTER_TEST_ADDRESS, else 127.0.0.2) and a
    /// fresh data folder.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public static readonly string Address = Environment.GetEnvironmentVariable("LABELPRINTER_TEST_ADDRESS") ?? "127.0.0.2";

        public ServerHost Server { get; }
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "labelprinter-test-" + Guid.NewGuid().ToString("N"));
        public App App { get; private set; }

        public AppSession()
        {
            HostPlatform.Init();
            HostPlatform.PopupStack = () => PopupNavigation.Instance.PopupStack;
            DependencyService.Register<PRILALIN.Mobile.Platform.Contracts.ICameraPermissionsTester, CameraPermissionsTester>();
            DependencyService.Register<PRILALIN.Mobile.Scan2Go.Contracts.IToolbarItemBadgeService, ToolbarItemBadgeService>();
            Environment.SetEnvironmentVariable("LABELPRINTER_DATA", DataFolder);
            Server = ServerHost.Start("http://" + Address + ":53150", printLogFile: Path.Combine(DataFolder, "print-jobs.log"));
        }

        /// <summary>Starts the app (again, as after a restart) and waits for the first page of the start-up flow.</summary>
        public void Start()
        {
            HostPlatform.Run(() =>
            {
                global::LabelPrinter.App.ScannedArticleModel = new Models.ScannedArticleModel();
                global::LabelPrinter.App.LabelPrintingModel = new Models.LabelPrintingModel();
                App = new App();
                App.SendStart();
            });
        }

        /// <summary>
        /// A device provisioned before, with branch 20 and the workplace stored: starts, signs operator 1001 in and
        /// waits for the main menu (the workplace step is skipped when no workplace is given).
        /// </summary>
        public MainMenuPage StartAtMainMenu(string workplace = "PRN-01")
        {
            StoreProvisioning(branch: 20, workplace);
            Start();
            SignIn("1001", "1234");
            Tap(WaitFor<OperatorAuthenticationResultPage>(), "ApplyOperator");
            if (workplace == null)
            {
                var workplacePage = WaitFor<WorkplacePage>();
                AcceptLicenceAlerts();
                HostPlatform.Run(() => workplacePage.ToolbarItems.Single().Command.Execute(null));
            }
            return WaitFor<MainMenuPage>();
        }

        /// <summary>A device provisioned before for SYS1 by operator 1001, as the app stores it, with or without a branch.</summary>
        public void StoreProvisioning(int? branch, string workplace = null)
        {
            ConnectivitySettings.MobileDeviceManagementEndpoint = $"http://{Address}:53150/";
            ConnectivitySettings.SystemTID = "SYS1";
            ConnectivitySettings.SystemName = "Test system Nord";
            var shared = new SharedApplicationSettings { UserId = "1001", Workplace = workplace };
            if (branch != null)
            {
                shared.BranchNumber = branch.Value;
                shared.BranchName = "Filiale Bremen";
            }
        }

        /// <summary>Types the operator's number and password on the sign-in page and taps "SearchOperator".</summary>
        public OperatorAuthenticationPage SignIn(string number, string password)
        {
            var page = WaitFor<OperatorAuthenticationPage>();
            // the page's OnAppearing puts the stored number in first
            Assert.True(SpinWait.SpinUntil(() => ((OperatorAuthenticationViewModel)page.BindingContext).OperatorNumber != null, 10000));
            HostPlatform.Run(() =>
            {
                var entries = Descendants<ExtendedEntry>(page).ToList();
                entries[0].Text = number;
                entries[1].Text = password;
            });
            Tap(page, "SearchOperator");
            return page;
        }

        /// <summary>Waits until the visible page (under any popup) is a T.</summary>
        public T WaitFor<T>(int timeoutMs = 20000) where T : Page
        {
            T page = null;
            Assert.True(SpinWait.SpinUntil(() =>
            {
                HostPlatform.WaitIdle(200);
                HostPlatform.Run(() => page = Leaf(UnderPopups()) as T);
                return page != null;
            }, timeoutMs), $"expected {typeof(T).Name}, saw {HostPlatform.CurrentPage?.GetType().Name} {(HostPlatform.CurrentPage as PromptDialog)?.Message}");
            // view models do their appearing work on the thread pool: give it a moment to reach the main thread
            Thread.Sleep(300);
            HostPlatform.WaitIdle();
            return page;
        }

        /// <summary>Waits for a dialog whose message contains the text, presses the button labelled answer and returns the message.</summary>
        public string Answer(string messagePart, string answer)
        {
            PromptDialog dialog = null;
            Assert.True(SpinWait.SpinUntil(() =>
            {
                HostPlatform.WaitIdle(200);
                dialog = PopupNavigation.Instance.PopupStack.OfType<PromptDialog>().LastOrDefault(d => d.Message?.Contains(messagePart) == true);
                return dialog != null;
            }, 20000), $"no dialog with '{messagePart}'; popups: {string.Join(" | ", PopupNavigation.Instance.PopupStack.OfType<PromptDialog>().Select(d => d.Message))}");
            HostPlatform.Run(() => Descendants<Button>(dialog).First(b => b.IsVisible && b.Text == answer).SendClicked());
            return dialog.Message;
        }

        /// <summary>The scanner pages show the decoder's licence refusal (twice) on this unlicensed device: answers both.</summary>
        public void AcceptLicenceAlerts()
        {
            Answer("License is not valid!", "OK");
            Answer("Scanner license invalid", "OK");
        }

        /// <summary>Taps the visible button labelled with the text of the key, as the user does.</summary>
        public void Tap(Page page, string textKey)
        {
            HostPlatform.Run(() => Descendants<Button>(page).First(b => b.IsVisible && b.Text == App.Localize(textKey)).SendClicked());
            HostPlatform.WaitIdle();
        }

        /// <summary>Hands the decoded text to the scanner view as a licensed decoder would.</summary>
        public void Scan(BaseScannerView scanner, string data, BarcodeType type = BarcodeType.QR_CODE)
        {
            HostPlatform.Run(() => scanner.BarcodeScannedCommand.Execute(new BarcodeScanResult { BarcodeData = data, BarcodeType = type }));
            HostPlatform.WaitIdle();
        }

        public static IEnumerable<T> Descendants<T>(Element element) where T : Element =>
            ((IElementController)element).LogicalChildren.SelectMany(child => (child is T t ? new[] { t } : new T[0]).Concat(Descendants<T>(child)));

        static Page UnderPopups()
        {
            var modals = Application.Current.NavigationProxy.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : Application.Current.MainPage;
        }

        static Page Leaf(Page page) => page is NavigationPage navigation ? Leaf(navigation.CurrentPage) : page;

        public void Dispose()
        {
            // Dialogs left open are closed with the back key (they answer Cancel), so no work of this app waits on.
            HostPlatform.Run(async () =>
            {
                foreach (var popup in PopupNavigation.Instance.PopupStack)
                {
                    popup.SendBackButtonPressed();
                    await PopupNavigation.Instance.RemovePageAsync(popup);
                }
            });
            Server.Dispose();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }

        /// <summary>The app object without its start (no start-up flow, no server call), for view-model rules; fresh label models.</summary>
        public void CreateAppWithoutStart() => HostPlatform.Run(() =>
        {
            global::LabelPrinter.App.ScannedArticleModel = new Models.ScannedArticleModel();
            global::LabelPrinter.App.LabelPrintingModel = new Models.LabelPrintingModel();
            App = new App();
        });
    }
}
