/*
 * Runs the label-printing flows end to end in a started app session: the capture page chosen from
 * the main menu, typed or scanned barcodes, the label stack, and the printing page's follow-up
 * actions. Tile, TapTile, Appeared and Enter are internal so the rules tests can reuse them. Each
 * helper does its UI work through HostPlatform.Run and then waits, because view models finish
 * their appearing work asynchronously. Results are read from the jobs the session's server
 * received and from the stack, held both in App.LabelPrintingModel and in App.AppSettings. The
 * class is in the "App" collection, so it never runs in parallel with other tests that use the
 * static App state.
 */
using System.Linq;
using System.Threading;
using LabelPrinter.Host;
using LabelPrinter.UI.ViewModels.LabelReprinting;
using LabelPrinter.UI.ViewModels.MainMenu;
using LabelPrinter.UI.Views.LabelReprinting;
using LabelPrinter.UI.Views.MainMenu;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.Platform.Controls;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    /// <summary>The label jobs from the main menu: print labels (typed or scanned), the label stack, the printing page.</summary>
    [Collection("App")]
    public class LabelPrintingTests
    {
        /// <summary>
        /// Two article codes that the tests expect the app to accept as EAN 13 and EAN 8.
        /// </summary>
        const string Ean13 = "4006381333931", Ean8 = "96385074";

        /// <summary>
        /// Matches a button by its bound TileMenuItem text against the localized text of the key.
        /// Single throws if no tile or several tiles carry that text.
        /// </summary>
        internal static CustomButton Tile(AppSession session, MainMenuPage menu, string textKey) =>
            AppSession.Descendants<CustomButton>(menu).Single(b => ((TileMenuItem)b.BindingContext).Text == session.App.Localize(textKey));

        /// <summary>
        /// Runs the main menu's appearing work to its end (it loads the server's settings and sets the stack tile), then
        /// taps the tile labelled with the text of the key, as the host does; false when the tile is disabled.
        /// </summary>
        internal static bool TapTile(AppSession session, MainMenuPage menu, string textKey)
        {
            var tapped = false;
            // OnAppearing is run to completion first, because it sets the stack tile's enabled
            // state; tapping earlier could read a stale IsEnabled.
            HostPlatform.Run(() => ((MainMenuViewModel)menu.BindingContext).OnAppearing());
            HostPlatform.Run(() =>
            {
                var tile = Tile(session, menu, textKey);
                // The assignment inside the condition records whether the tile was enabled. A
                // disabled tile is not tapped, and the method returns false.
                if (tapped = tile.IsEnabled)
                    tile.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(tile);
            });
            // Lets the navigation started by the tap settle before callers look for the next page.
            HostPlatform.WaitIdle();
            return tapped;
        }

        /// <summary>Waits for the end of the enter page's appearing work (it loads the captured barcode, then sets the stack badge).</summary>
        internal static BarcodeEnterViewModel Appeared(BarcodeEnterPage page)
        {
            var vm = (BarcodeEnterViewModel)page.BindingContext;
            // The badge is set last in the appearing work, so a non-null badge means the barcode
            // has been loaded. The test fails after 10 seconds.
            Assert.True(SpinWait.SpinUntil(() => ToolbarItemBadgeService.Badge(vm.StackIcon) != null, 10000), "the enter page did not appear");
            return vm;
        }

        /// <summary>Types the barcode (and the amount, if given) on the enter page and taps the button labelled with the text of the key.</summary>
        internal static void Enter(AppSession session, BarcodeEnterPage page, string barcode, int? amount, string buttonKey)
        {
            var vm = Appeared(page);
            // A null amount keeps the view model's current amount.
            HostPlatform.Run(() => { vm.Barcode = barcode; vm.Amount = amount ?? vm.Amount; });
            session.Tap(page, buttonKey);
        }

        /// <summary>
        /// PrintJobs is locked because the server appends to it while the test polls. The wait
        /// lasts up to 20 seconds for at least count jobs.
        /// </summary>
        static void WaitForJobs(AppSession session, int count) =>
            Assert.True(SpinWait.SpinUntil(() => { lock (session.Server.PrintJobs) return session.Server.PrintJobs.Count >= count; }, 20000), "no print job");

        /// <summary>
        /// Persisted stack as space-separated "barcode:amount" pairs, e.g. "4006381333931:4
        /// 96385074:1".
        /// </summary>
        static string Stored() => string.Join(" ", App.AppSettings.LabelStack.Select(l => $"{l.Barcode}:{l.Amount}"));

        /// <summary>
        /// Labels of one job as comma-separated "gtin xcopies", e.g. "4006381333931 x4".
        /// </summary>
        static string Labels(HsmServer.PrintJob job) => string.Join(", ", job.Labels.Select(l => $"{l.Gtin} x{l.Copies}"));

        [Fact]
        public void TypedBarcodePrintsNowAndReturnsToTheScanner()
        {
            using var session = new AppSession();
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewBarcodeCapture = DtoViewBarcodeCapture.EnterLabelAndPrint; // EnterLabelAndPrint
            var menu = session.StartAtMainMenu();
            Assert.True(TapTile(session, menu, "Tile.LabePrint"));

            // Instant printing without an amount: the view model's default gives one copy, as the
            // x1 below shows.
            Enter(session, session.WaitFor<BarcodeEnterPage>(), Ean13, null, "BarcodeEnter.BtnInstantPrinting");

            session.WaitFor<BarcodeScanPage>();
            // The scan page raises licence alerts that must be dismissed before the test goes on.
            session.AcceptLicenceAlerts();
            var job = Assert.Single(session.Server.PrintJobs);
            // The job carries the printer PRN-01 and shop 20 set up for the session.
            Assert.Equal((Ean13 + " x1", "PRN-01", 20), (Labels(job), job.Printer, job.Shop));
            // The main menu is still the navigation root, so the scanner was pushed on top of it.
            Assert.IsType<MainMenuPage>(((NavigationPage)session.App.MainPage).RootPage);
        }

        [Fact]
        public void ScannedCodePrintsItsPluAndReturnsToTheScannerWhoseManualEntryIsEditable()
        {
            using var session = new AppSession();
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewBarcodeCapture = DtoViewBarcodeCapture.ScanLabelAndPrint;
            var menu = session.StartAtMainMenu();
            Assert.True(TapTile(session, menu, "Tile.LabePrint"));
            var scan = session.WaitFor<BarcodeScanPage>();
            session.AcceptLicenceAlerts();

            // The code matches the PLU pattern, and the job prints the extracted 12345 instead of
            // the raw code.
            session.Scan(((BarcodeScanViewModel)scan.BindingContext).Scanner, "2112345000017", PRILALIN.Mobile.Platform.Scanner.Common.BarcodeType.EAN_13);

            // ScanLabelAndPrint sends the job without a confirm form.
            WaitForJobs(session, 1);
            Assert.Equal("12345 x1", Labels(session.Server.PrintJobs.Single()));
            var again = session.WaitFor<BarcodeScanPage>();
            // A new scan page is pushed; the old one is not reused.
            Assert.NotSame(scan, again);
            session.AcceptLicenceAlerts();
            session.Tap(again, "Common.ManualEntry");
            // Manual entry from the scanner opens the enter page in its editable form.
            Assert.True(((BarcodeEnterViewModel)session.WaitFor<BarcodeEnterPage>().BindingContext).ManualInputActive);
        }

        [Fact]
        public void AddedLabelsAreGroupedAndKeptOrClearedAfterARestart()
        {
            using var session = new AppSession();
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewBarcodeCapture = DtoViewBarcodeCapture.EnterLabelAndPrint;
            Assert.True(TapTile(session, session.StartAtMainMenu(), "Tile.LabePrint"));
            var enter = session.WaitFor<BarcodeEnterPage>();
            Enter(session, enter, Ean13, 1, "BarcodeEnter.BtnAddToLabelStack");
            Enter(session, enter, Ean13, 2, "BarcodeEnter.BtnAddToLabelStack");
            // Two adds of the same barcode with amounts 1 and 2 end up as one entry, and the badge
            // shows the total of 3.
            Assert.Equal("3", ToolbarItemBadgeService.Badge(((BarcodeEnterViewModel)enter.BindingContext).StackIcon));

            var menu = session.StartAtMainMenu();
            // Returning to the main menu with a stored stack asks whether to keep it.
            session.Answer(session.App.Localize("MainMenu.KeepLabelStack"), session.App.Localize("Common.Keep"));
            // Keep reloads the stored stack into the model asynchronously, hence the wait.
            Assert.True(SpinWait.SpinUntil(() => App.LabelPrintingModel.LabelStackItems.Any(), 10000));
            Assert.Equal(Ean13 + ":3", string.Join(" ", App.LabelPrintingModel.LabelStackItems.Select(l => $"{l.Barcode}:{l.Amount}")));
            // The tile is enabled now because the stack is not empty.
            Assert.True(TapTile(session, menu, "Tile.LabelStack"));
            session.WaitFor<LabelStackPage>();

            session.StartAtMainMenu();
            // Clear empties both the model and the stored copy.
            session.Answer(session.App.Localize("MainMenu.KeepLabelStack"), session.App.Localize("Common.Clear"));
            Assert.True(SpinWait.SpinUntil(() => App.AppSettings.LabelStack.Count == 0, 10000));
            Assert.Empty(App.LabelPrintingModel.LabelStackItems);
            Assert.Empty(App.AppSettings.LabelStack);
        }

        [Fact]
        public void LabelStackChangesAmountsRemovesAndPrintsAllThenIsEmpty()
        {
            using var session = new AppSession();
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewBarcodeCapture = DtoViewBarcodeCapture.EnterLabelAndPrint;
            var menu = session.StartAtMainMenu();
            // With an empty stack the tile is disabled, so TapTile returns false without tapping.
            Assert.False(TapTile(session, menu, "Tile.LabelStack"));
            Assert.True(TapTile(session, menu, "Tile.LabePrint"));
            var enter = session.WaitFor<BarcodeEnterPage>();
            Enter(session, enter, Ean13, 1, "BarcodeEnter.BtnAddToLabelStack");
            Enter(session, enter, Ean8, 1, "BarcodeEnter.BtnAddToLabelStack");
            session.Tap(enter, "BarcodeEnter.BtnAbort");
            Assert.True(TapTile(session, session.WaitFor<MainMenuPage>(), "Tile.LabelStack"));
            var stack = session.WaitFor<LabelStackPage>();

            // Rows come from the list's templated cells, which fill asynchronously.
            var rows = ((ITemplatedItemsView<Cell>)AppSession.Descendants<ListView>(stack).Single()).TemplatedItems;
            Assert.True(SpinWait.SpinUntil(() => rows.Count == 2, 10000));
            // Setting the first row's stepper to 4 writes straight through to the stored stack.
            HostPlatform.Run(() => AppSession.Descendants<Stepper>(((ViewCell)rows[0]).View).Single().Value = 4);
            Assert.Equal($"{Ean13}:4 {Ean8}:1", Stored());
            // The second row's single context action removes the EAN 8 entry.
            HostPlatform.Run(() => ((IMenuItemController)rows[1].ContextActions.Single()).Activate());
            HostPlatform.WaitIdle();
            Assert.Equal($"{Ean13}:4", Stored());
            session.Tap(stack, "LabelStack.BtnPrtintingLabels");

            WaitForJobs(session, 1);
            // Printing the whole stack sends one job with the remaining entry and its 4 copies.
            Assert.Equal(Ean13 + " x4", Labels(session.Server.PrintJobs.Single()));
            var printing = session.WaitFor<PrintingPage>();
            Assert.True(SpinWait.SpinUntil(() => ((PrintingViewModel)printing.BindingContext).PrintSuccess, 10000));
            // After a successful print, both copies of the stack are emptied.
            Assert.Empty(App.LabelPrintingModel.LabelStackItems);
            Assert.Empty(App.AppSettings.LabelStack);
        }

        [Fact]
        public void PrintingPageReprintsAfterConfirmationOpensTheNextCapturePageAndTheMainMenu()
        {
            using var session = new AppSession();
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewBarcodeCapture = DtoViewBarcodeCapture.EnterLabelAndPrint;
            // After printing, the app is set to go to the start page.
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewAfterPrinting = DtoViewAfterPrinting.StartPage;
            Assert.True(TapTile(session, session.StartAtMainMenu(), "Tile.LabePrint"));
            Enter(session, session.WaitFor<BarcodeEnterPage>(), Ean13, 1, "BarcodeEnter.BtnInstantPrinting");
            var printing = session.WaitFor<PrintingPage>();
            var vm = (PrintingViewModel)printing.BindingContext;
            Assert.True(SpinWait.SpinUntil(() => vm.PrintSuccess, 10000));
            Assert.Equal(session.App.Localize("Printing.PrintJobTransmitted"), vm.Description);

            session.Tap(printing, "Printing.Reprint");
            // Reprint asks for confirmation; Yes sends a second job with the same label.
            session.Answer(session.App.Localize("Printing.Confirmation.Reprint"), session.App.Localize("Common.Yes"));
            WaitForJobs(session, 2);
            session.Tap(printing, "Printing.EnterBarcode");
            var next = session.WaitFor<BarcodeEnterPage>();
            // The next enter page is pushed above the main menu, which stays the root, and opens
            // in its editable form.
            Assert.IsType<MainMenuPage>(((NavigationPage)session.App.MainPage).RootPage);
            Assert.True(((BarcodeEnterViewModel)next.BindingContext).ManualInputActive);
            Enter(session, next, Ean8, 1, "BarcodeEnter.BtnInstantPrinting");
            WaitForJobs(session, 3);
            printing = session.WaitFor<PrintingPage>();
            Assert.True(SpinWait.SpinUntil(() => ((PrintingViewModel)printing.BindingContext).PrintSuccess, 10000));
            // ToMainMenu returns to the menu after the third job.
            session.Tap(printing, "Printing.ToMainMenu");

            session.WaitFor<MainMenuPage>();
            // Jobs arrive in order: the first print, the reprint, then the second barcode.
            Assert.Equal(new[] { Ean13, Ean13, Ean8 }, session.Server.PrintJobs.Select(j => j.Labels.Single().Gtin));
        }

        [Fact]
        public void ServerErrorOnPrintingShowsItsMessageAndReturns()
        {
            using var session = new AppSession();
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewBarcodeCapture = DtoViewBarcodeCapture.EnterLabelAndPrint;
            Assert.True(TapTile(session, session.StartAtMainMenu(), "Tile.LabePrint"));
            var enter = session.WaitFor<BarcodeEnterPage>();
            // The operator's password is changed on the server after sign-in. The test expects the
            // next print request to fail with the localized Exception_11002 message.
            session.Server.Data.Operators.Single(o => o.Number == "1001").Password = "changed";

            Enter(session, enter, Ean13, 1, "BarcodeEnter.BtnInstantPrinting");

            session.Answer(session.App.Localize("Exception_11002"), session.App.Localize("Common.OK"));
            // After OK, the same enter page stays open and no job was recorded.
            Assert.Same(enter, session.WaitFor<BarcodeEnterPage>());
            Assert.Empty(session.Server.PrintJobs);
        }
    }
}
