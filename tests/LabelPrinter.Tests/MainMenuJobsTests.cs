/*
 * Exercises the main menu's workplace, branch, info-and-contact and settings tiles in a started
 * session, and pushes the barcode-types, workflow and sample pages directly onto the menu's
 * navigation. The local TapTile runs the tile's bound command from MainMenuViewModel.MenuItems;
 * unlike LabelPrintingTests.TapTile, it neither runs OnAppearing nor checks IsEnabled. Work that
 * touches views goes through HostPlatform.Run, and waits poll with SpinWait because pages load
 * their data asynchronously. Results are read from SharedAppSettings, the stored label stack and
 * HostPlatform.OpenedUris.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LabelPrinter.Host;
using LabelPrinter.UI.ViewModels.MainMenu;
using LabelPrinter.UI.Views;
using LabelPrinter.UI.Views.MainMenu;
using LabelPrinter.UI.Views.Settings;
using MobileApps.Common.Settings;
using MobileApps.Common.UI.ViewModels.Authentication;
using MobileApps.Common.UI.ViewModels.Branch;
using MobileApps.Common.UI.ViewModels.Workplace;
using MobileApps.Common.UI.Views.Authentication;
using MobileApps.Common.UI.Views.Branch;
using MobileApps.Common.UI.Views.InfoContact;
using MobileApps.Common.UI.Views.Provisioning;
using MobileApps.Common.UI.Views.Workplace;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Generic;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    /// <summary>The main menu's workplace, branch, info and settings tiles, and the settings pages nothing opens.</summary>
    [Collection("App")]
    public class MainMenuJobsTests
    {
        [Fact]
        public void WorkplaceTileStoresTheScannedWorkplaceAndSkipClearsIt()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            TapTile(session, menu, "Tile.Workplace");
            var page = session.WaitFor<WorkplacePage>();
            session.AcceptLicenceAlerts();
            session.Scan(((WorkplaceViewModel)page.BindingContext).Scanner, "%7B%22Workplace%22%3A%22PRN-07%22%7D");
            // The scanned workplace is applied only after Accept on the result page.
            session.Tap(session.WaitFor<WorkplaceResultPage>(), "Workplace.Accept");
            session.WaitFor<MainMenuPage>();
            Assert.Equal("PRN-07", session.App.SharedAppSettings.Workplace);
            // The menu's Workplace text updates after the stored setting, hence the wait.
            Assert.True(SpinWait.SpinUntil(() => ((MainMenuViewModel)menu.BindingContext).Workplace == "PRN-07", 10000));

            TapTile(session, menu, "Tile.Workplace");
            page = session.WaitFor<WorkplacePage>();
            session.AcceptLicenceAlerts();
            // The Skip toolbar item leaves without a workplace and clears the stored one to null.
            HostPlatform.Run(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == session.App.Localize("Common.Skip"))).Activate());
            session.WaitFor<MainMenuPage>();
            Assert.Null(session.App.SharedAppSettings.Workplace);
        }

        [Fact]
        public void BranchChangeWithLabelsOnTheStackWarnsAndClearsTheStackOnYes()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            // One entry is put on the stack so the branch change raises its warning.
            HostPlatform.Run(() => App.LabelPrintingModel.Add("4012345678901", 2));

            ChooseBranch(session, menu, 30);
            session.Answer(session.App.Localize("Branch.LabelStackWarning"), session.App.Localize("Common.Cancel"));
            // Cancel keeps branch 20 and the stack entry.
            Assert.Equal(20, session.App.SharedAppSettings.BranchNumber);
            Assert.Single(App.AppSettings.LabelStack);

            session.WaitFor<BranchPage>();
            // After Cancel the branch page is still open; Back returns to the menu so the branch
            // can be chosen again.
            HostPlatform.Run(() => session.App.MainPage.SendBackButtonPressed());
            ChooseBranch(session, menu, 30);
            // Yes switches to branch 30 and clears both copies of the stack.
            session.Answer(session.App.Localize("Branch.LabelStackWarning"), session.App.Localize("Common.Yes"));
            session.WaitFor<MainMenuPage>();
            Assert.Equal(30, session.App.SharedAppSettings.BranchNumber);
            Assert.Empty(App.AppSettings.LabelStack);
            Assert.Empty(App.LabelPrintingModel.LabelStackItems);
            Assert.True(SpinWait.SpinUntil(() => ((MainMenuViewModel)menu.BindingContext).Branch == "Filiale Kiel (30)", 10000));
        }

        [Fact]
        public void InfoContactOpensMailRatingWebsiteImprintAndLicences()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            TapTile(session, menu, "Tile.InfoContact");
            var info = session.WaitFor<InfoContactPage>();
            var cells = Cells(info);
            Assert.Equal(Xamarin.Essentials.AppInfo.VersionString, cells.Single(c => c.Text == session.App.Localize("InfoContact.AppVersion")).Detail);
            // Remembers the count so only the URIs opened by the taps below are compared.
            var opened = HostPlatform.OpenedUris.Count;
            foreach (var key in new[] { "InfoContact.WriteMail", "InfoContact.RateApp", "InfoContact.OpenWebsite" })
                TapCell(cells, session.App.Localize(key));
            Assert.Equal(new[] { "mailto:poolsupport@vendor.example", "market://details/?id=" + Xamarin.Essentials.AppInfo.PackageName, "https://www.vendor.example/" },
                HostPlatform.OpenedUris.Skip(opened));

            TapCell(cells, session.App.Localize("InfoContact.Imprint"));
            var imprint = session.WaitFor<ImprintPage>();
            Assert.Equal("https://www.imprint-host.example/de/impressum/", ((UrlWebViewSource)AppSession.Descendants<WebView>(imprint).Single().Source).Url);
            HostPlatform.Run(() => session.App.MainPage.SendBackButtonPressed());
            session.WaitFor<InfoContactPage>();

            TapCell(cells, session.App.Localize("InfoContact.OpenSourceLicenses"));
            var licences = session.WaitFor<LicensesPage>();
            Label[] links = null;
            // Labels are read on the UI thread by wrapping the query in a completed Task for
            // HostPlatform.Run. The page counts as loaded once 12 tappable labels exist.
            Assert.True(SpinWait.SpinUntil(() => HostPlatform.Run(() => Task.FromResult(links = AppSession.Descendants<Label>(licences).Where(l => l.GestureRecognizers.Any()).ToArray())).Length == 12, 10000));
            var link = links.Single(l => l.Text.EndsWith("Xamarin.Forms"));
            HostPlatform.Run(() => link.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(link));
            // Tapping the link opens its licence URL, so it is the last URI opened.
            Assert.Equal("https://raw.githubusercontent.com/xamarin/Xamarin.Forms/master/LICENSE", HostPlatform.OpenedUris.Last());
        }

        [Fact]
        public void SettingsChangeTheOperatorAndResetTheAppToProvisioningWithAnEmptyStack()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            TapTile(session, menu, "Tile.Settings");
            TapCell(Cells(session.WaitFor<SettingsPage>()), session.App.Localize("Settings.OperatorChange"));
            var signIn = (OperatorAuthenticationViewModel)session.WaitFor<OperatorAuthenticationPage>().BindingContext;
            HostPlatform.Run(() =>
            {
                signIn.OperatorNumber = "1002";
                signIn.OperatorPassword = "secret";
                // Signs in as operator 1002 through the view model's command, as the send button
                // would.
                signIn.SendCommand.Execute(null);
            });
            // The change is applied only on the result page's ApplyOperator button.
            session.Tap(session.WaitFor<OperatorAuthenticationResultPage>(), "ApplyOperator");
            session.WaitFor<MainMenuPage>();
            Assert.Equal("1002", session.App.SharedAppSettings.UserId);

            // A stack entry is added so the reset can be seen clearing it.
            HostPlatform.Run(() => App.LabelPrintingModel.Add("4012345678901", 1));
            TapTile(session, menu, "Tile.Settings");
            TapCell(Cells(session.WaitFor<SettingsPage>()), session.App.Localize("Settings.ResetApp"));
            session.Answer(session.App.Localize("Settings.Confirmation.ResetApp.Message"), session.App.Localize("Common.Yes"));
            session.WaitFor<QRProvisioningPage>();
            session.AcceptLicenceAlerts();
            // The reset goes back to provisioning, clears the system id, sets the branch to -1 and
            // empties the stack.
            Assert.Null(ConnectivitySettings.SystemTID);
            Assert.Equal(-1, session.App.SharedAppSettings.BranchNumber);
            Assert.Empty(App.AppSettings.LabelStack);
        }

        [Fact]
        public void BarcodeTypesPageShowsOneSwitchPerTypeOnForTheServersArticleTypes()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            var page = Push(session, menu, new BarcodeTypesPage());
            Assert.True(SpinWait.SpinUntil(() => SwitchCells(page).Length > 0, 10000));
            var switches = SwitchCells(page);
            // One switch per barcode type, 21 in total. Only the server's article types are on, in
            // this order.
            Assert.Equal(21, switches.Length);
            Assert.Equal(new[] { "Code 128", "EAN 13", "EAN 8", "QR Code" }, switches.Where(s => s.On).Select(s => s.Text));
        }

        [Fact]
        public void WorkFlowPageShowsItsThreePickersOnTheirFirstChoice()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            var page = Push(session, menu, new WorkFlowPage());
            // Looks up the pickers by their names in the page.
            var pickers = new[] { "PickerForLabelCollection", "PickerAfterLabelPrinting", "PickerInLabelPrinting" }.Select(page.FindByName<ExtendedPicker>).ToList();
            // Waits until every picker has loaded and selected its first entry.
            Assert.True(SpinWait.SpinUntil(() => pickers.All(p => p.SelectedIndex == 0), 10000));
            Assert.Equal(new[] { "Settings.WorkFlow.LabelScan", "Settings.WorkFlow.MainPage", "Settings.WorkFlow.PrintLabelImmediately" }.Select(session.App.Localize),
                pickers.Select(p => (string)p.SelectedItem));
            // Each picker offers exactly two choices.
            Assert.All(pickers, p => Assert.Equal(2, p.Items.Count));
        }

        [Fact]
        public void SampleContentPageButtonsBusyBlockAndBlockAfterASecond()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            var page = Push(session, menu, new SampleContentPage());
            var buttons = AppSession.Descendants<Button>(page).ToList();
            HostPlatform.Run(() => buttons[0].SendClicked());
            // While the first button's work runs, the page is busy and the button is disabled;
            // both are restored when it ends.
            Assert.True(page.IsBusy);
            Assert.False(buttons[0].IsEnabled);
            Assert.True(SpinWait.SpinUntil(() => !page.IsBusy && buttons.All(b => b.IsEnabled), 10000));

            // The second and third buttons each show a wait spinner with their message. Each
            // spinner must appear within 5 seconds and then disappear with all buttons enabled
            // again within 10 seconds.
            foreach (var (button, message) in new[] { (buttons[1], session.App.Localize("LoadingMessage1")), (buttons[2], "Hallo Welt") })
            {
                HostPlatform.Run(() => button.SendClicked());
                Assert.True(SpinWait.SpinUntil(() => Spinner(message) != null, 5000), message);
                Assert.True(SpinWait.SpinUntil(() => Spinner(message) == null && buttons.All(b => b.IsEnabled), 10000), message);
            }
        }

        static void TapTile(AppSession session, MainMenuPage menu, string textKey)
        {
            var tiles = ((MainMenuViewModel)menu.BindingContext).MenuItems;
            HostPlatform.Run(() => tiles.Single(t => t.Text == session.App.Localize(textKey)).Command.Execute(null));
            // Lets the navigation started by the command settle before the caller waits for pages.
            HostPlatform.WaitIdle();
        }

        static void ChooseBranch(AppSession session, MainMenuPage menu, int number)
        {
            TapTile(session, menu, "Tile.Branch");
            var branch = (BranchViewModel)session.WaitFor<BranchPage>().BindingContext;
            // Waits until all 4 branches have loaded before one is picked by its number.
            Assert.True(SpinWait.SpinUntil(() => branch.Branches.Count == 4, 10000));
            HostPlatform.Run(() => branch.SelectedBranch = branch.Branches.Single(b => b.Number == number));
            session.Tap(session.WaitFor<BranchPage>(), "ApplyBranch");
        }

        static T Push<T>(AppSession session, MainMenuPage menu, T page) where T : Page
        {
            HostPlatform.Run(() => menu.Navigation.PushAsync(page));
            // Returns the page once it is current, as WaitFor reports.
            return session.WaitFor<T>();
        }

        /// <summary>
        /// Flattens the table's sections into their text cells; cells of other kinds are skipped.
        /// </summary>
        static TextCell[] Cells(Page page) =>
            AppSession.Descendants<TableView>(page).Single().Root.SelectMany(s => s).OfType<TextCell>().ToArray();

        /// <summary>
        /// Cells are read on the UI thread through a completed Task, so polling from the test
        /// thread works.
        /// </summary>
        static SwitchCell[] SwitchCells(Page page) =>
            HostPlatform.Run(() => Task.FromResult(AppSession.Descendants<TableView>(page).Single().Root.SelectMany(s => s).OfType<SwitchCell>().ToArray()));

        static void TapCell(TextCell[] cells, string text)
        {
            var cell = cells.Single(c => c.Text == text);
            // Executes the cell's command with its parameter, as a tap on the cell would.
            HostPlatform.Run(() => cell.Command.Execute(cell.CommandParameter));
            HostPlatform.WaitIdle();
        }

        /// <summary>
        /// Returns the open spinner popup that shows a label with the message, or null when there
        /// is none.
        /// </summary>
        static WaitSpinnerPopup Spinner(string message) =>
            PopupNavigation.Instance.PopupStack.OfType<WaitSpinnerPopup>().FirstOrDefault(p => AppSession.Descendants<Label>(p).Any(l => l.Text == message));
    }
}
