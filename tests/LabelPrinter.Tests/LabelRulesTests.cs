/*
 * Checks the rules under the label flows: which typed barcodes the enter form accepts for the
 * configured article types, how the stack groups repeated barcodes, how code patterns turn a
 * scanned code into the shown barcode, and which capture page the settings choose. Some tests
 * build view models directly on an app that was created but not started, using settings from the
 * Settings helper. The others go through a started session's main menu, whose appearing work
 * reloads the server's settings.
 */
using System.Collections.Generic;
using System.Linq;
using LabelPrinter.Host;
using LabelPrinter.UI.ViewModels.LabelReprinting;
using LabelPrinter.UI.Views.LabelReprinting;
using LabelPrinter.UI.Views.MainMenu;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.FontAwesome;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Xunit;

namespace LabelPrinter.Tests
{
    /// <summary>The rules the label jobs rest on: code patterns, article barcode types, stack grouping, the capture page choice.</summary>
    [Collection("App")]
    public class LabelRulesTests
    {
        /// <summary>
        /// Minimal settings: no code patterns, a single "article" barcode-types entry with the
        /// given flags, the given stack behavior, and the enter form as capture page.
        /// </summary>
        static DtoMobileSettings Settings(BarcodeTypes articleTypes, DtoLabelStackBehavior behavior) => new DtoMobileSettings
        {
            CodePattern = new List<DtoCodePattern>(),
            BarcodeTypes = new List<DtoBarcodeTypes> { new DtoBarcodeTypes { TargetDomain = "article", BarcodeTypes = articleTypes } },
            LabelPrinterSettings = new DtoLabelPrinterSettings { LabelStackBehavior = behavior, ViewBarcodeCapture = DtoViewBarcodeCapture.EnterLabelAndPrint }
        };

        [Fact]
        public void StackTileStartsDisabledTheOtherTilesEnabled()
        {
            using var session = new AppSession();
            session.CreateAppWithoutStart();
            HostPlatform.Run(() =>
            {
                // The page is built without its appearing work, so only the initial enabled states
                // are checked.
                var menu = new MainMenuPage(false);
                Assert.False(LabelPrintingTests.Tile(session, menu, "Tile.LabelStack").IsEnabled);
                Assert.True(LabelPrintingTests.Tile(session, menu, "Tile.LabePrint").IsEnabled);
            });
        }

        /// <summary>"Add to label stack" on a typed barcode (manual entry form, whose page hands its stack icon on).</summary>
        static void Add(DtoMobileSettings settings, string barcode, int amount)
        {
            // Each call gets a new view model with its own icon. The stack itself lives in
            // App.LabelPrintingModel, so entries build up across calls.
            var vm = new BarcodeEnterViewModel(settings) { Barcode = barcode, Amount = amount, StackIcon = new FontAwesomeToolbarIcon() };
            HostPlatform.Run(() => vm.CmdAddToLabelStack.Execute(null));
        }

        static string Stack() => string.Join(" ", App.LabelPrintingModel.LabelStackItems.Select(l => $"{l.Barcode}:{l.Amount}"));
        static string Stored() => string.Join(" ", App.AppSettings.LabelStack.Select(l => $"{l.Barcode}:{l.Amount}"));

        [Fact]
        public void TypedBarcodesMustEncodeAsOneOfTheArticleTypes()
        {
            using var session = new AppSession();
            session.CreateAppWithoutStart();
            var eanOnly = Settings(BarcodeTypes.EAN_8 | BarcodeTypes.EAN_13, DtoLabelStackBehavior.SplitSameBarcode);

            Add(eanOnly, "96385074", 1);
            Add(eanOnly, "4006381333931", 1);
            // The third code differs from the second only in its last digit, which breaks the EAN
            // 13 check digit, so it is rejected with a message.
            Add(eanOnly, "4006381333932", 1);
            // Answer dismisses the alert with OK and returns its message text for the check below.
            var message = session.Answer(session.App.Localize("BarcodeEnter.BarcodeNotSupported"), session.App.Localize("Common.OK"));
            // With CODE_128 allowed, a code containing letters and a dash is accepted.
            Add(Settings(BarcodeTypes.CODE_128, DtoLabelStackBehavior.SplitSameBarcode), "ABC-1", 1);

            // The rejection message ends with the allowed types' display names.
            Assert.EndsWith(" EAN 8, EAN 13", message);
            // The rejected code is absent from the stack, and the other three stay in the order
            // they were added.
            Assert.Equal("96385074:1 4006381333931:1 ABC-1:1", Stack());
        }

        [Fact]
        public void SameBarcodeIsGroupedOrSplitPerLabelStackBehaviorAndStored()
        {
            using var session = new AppSession();
            session.CreateAppWithoutStart();
            var group = Settings(BarcodeTypes.EAN_13, DtoLabelStackBehavior.GroupSameBarcodes);

            Add(group, "4006381333931", 1);
            Add(group, "4006381333931", 2);
            // GroupSameBarcodes merges 1 and 2 into one entry of 3, and that merged entry is what
            // is persisted.
            Assert.Equal("4006381333931:3", Stored());
            // SplitSameBarcode appends a new entry even though an equal barcode is already on the
            // stack.
            Add(Settings(BarcodeTypes.EAN_13, DtoLabelStackBehavior.SplitSameBarcode), "4006381333931", 1);

            Assert.Equal("4006381333931:3 4006381333931:1", Stack());
            // The model and the stored stack hold the same entries in the same order.
            Assert.Equal(Stack(), Stored());
        }

        static BaseScannerView OpenScanner(AppSession session, MainMenuPage menu)
        {
            // Relies on the server's default capture setting, which opens the scan page.
            Assert.True(LabelPrintingTests.TapTile(session, menu, "Tile.LabePrint"));
            var scan = session.WaitFor<BarcodeScanPage>();
            session.AcceptLicenceAlerts();
            return ((BarcodeScanViewModel)scan.BindingContext).Scanner;
        }

        /// <summary>Scans the code and returns the barcode the confirm form shows; then back to the main menu.</summary>
        static string ScanToConfirmForm(AppSession session, BaseScannerView scanner, string code)
        {
            session.Scan(scanner, code, BarcodeType.EAN_13);
            var confirm = session.WaitFor<BarcodeEnterPage>();
            var vm = LabelPrintingTests.Appeared(confirm);
            // A scanned code shows the confirm form, which is not editable.
            Assert.False(vm.ManualInputActive);
            // Pops back to the menu so the next call can open the scanner again; the view model
            // still holds the barcode read below.
            HostPlatform.Run(() => confirm.Navigation.PopToRootAsync());
            return vm.Barcode;
        }

        [Fact]
        public void ScannedCodesGoThroughTheCodePatternsByPriority()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            var scanner = OpenScanner(session, menu);

            session.Scan(scanner, "X1", BarcodeType.EAN_13);
            // A code that matches no pattern raises the not-in-code-table message.
            session.Answer(session.App.Localize("BarcodeScan.BarcodeStructureNotInCodetable"), session.App.Localize("Common.OK"));
            // Matches the PLU pattern (prio 1) and the 13-digit one (prio 2).
            Assert.Equal("12345", ScanToConfirmForm(session, scanner, "2112345000017"));
            // The code matches both patterns. Lowering the 13-digit pattern's Prio from 2 to 0
            // ranks it before the PLU pattern (prio 1), so the whole code is kept.
            session.Server.Data.MobileSettings.CodePattern.Single(p => p.Prio == 2).Prio = 0;
            // A new scanner is opened, because the tile tap reruns the menu's appearing work,
            // which loads the changed patterns.
            Assert.Equal("2112345000017", ScanToConfirmForm(session, OpenScanner(session, menu), "2112345000017"));
        }

        [Fact]
        public void CaptureSettingChoosesTheScannerOrTheEntryForm()
        {
            using var session = new AppSession();
            var menu = session.StartAtMainMenu();
            Assert.True(LabelPrintingTests.TapTile(session, menu, "Tile.LabePrint"));
            var scan = session.WaitFor<BarcodeScanPage>();
            session.AcceptLicenceAlerts();

            // The change takes effect on the next tile tap, which reloads the server's settings.
            session.Server.Data.MobileSettings.LabelPrinterSettings.ViewBarcodeCapture = DtoViewBarcodeCapture.EnterLabelAndPrint;
            HostPlatform.Run(() => scan.Navigation.PopAsync());
            Assert.True(LabelPrintingTests.TapTile(session, session.WaitFor<MainMenuPage>(), "Tile.LabePrint"));

            Assert.True(((BarcodeEnterViewModel)session.WaitFor<BarcodeEnterPage>().BindingContext).ManualInputActive);
        }
    }
}
