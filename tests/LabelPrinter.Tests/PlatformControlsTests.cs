/*
 * Checks single controls and helpers of the platform library on their own: a text-changed trigger
 * that filters entry input, the Font Awesome label, and bindable commands on two list views. It
 * also covers scanner overlays and a scanner view picking up the page's binding context, a
 * tap-to-expand view, and the EAN-13 check digit. Every UI test runs inside HostPlatform.Run after
 * the static constructor has called HostPlatform.Init; the barcode test needs neither.
 */
using System.Linq;
using LabelPrinter.Host;
using PRILALIN.Mobile.FontAwesome;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Partials;
using PRILALIN.Mobile.Platform.Scanner.Common;
using PRILALIN.Mobile.Platform.Scanner.CortexDecoder;
using PRILALIN.Mobile.Platform.Validators;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    public class PlatformControlsTests
    {
        static PlatformControlsTests() => HostPlatform.Init();

        [Fact]
        public void IntegerValidationKeepsDigitsUpToMaxLength()
        {
            HostPlatform.Run(() =>
            {
                var entry = new Entry();
                entry.Triggers.Add(new EventTrigger { Event = "TextChanged", Actions = { new IntegerValidationTriggerAction { MaxLength = 3 } } });

                // Non-digits are dropped and the rest is cut to MaxLength: "1a2-34" keeps 1, 2, 3
                // and 4, and MaxLength 3 leaves "123".
                entry.Text = "1a2-34";

                Assert.Equal("123", entry.Text);
            });
        }

        [Fact]
        public void FontAwesomeIconShowsTheGlyph()
        {
            HostPlatform.Run(() =>
            {
                // Reading Text through a Label variable gives the base Label.Text, which holds the
                // glyph, while the cast to FontAwesomeIcon gives back the icon class string that
                // was set.
                Label icon = new FontAwesomeIcon { Text = "fas fa-user" };
                Label plain = new FontAwesomeIcon { Text = "Branch 7" };

                Assert.Equal("\uf007", icon.Text);
                Assert.Equal("fas fa-user", ((FontAwesomeIcon)icon).Text);
                // The font family comes from the style prefix, here "fas". Text that is not an
                // icon class, such as "Branch 7", is shown unchanged.
                Assert.Equal(FontAweSomeSupport.GetFont("fas"), icon.FontFamily);
                Assert.Equal("Branch 7", plain.Text);
            });
        }

        [Fact]
        public void ListViewsTakeTheirCommandsAndSelectionFromTheBindingContext()
        {
            HostPlatform.Run(() =>
            {
                // An anonymous object is enough as a binding source. Assert.Same checks that the
                // bound properties hold the very same command instances.
                var context = new { Tapped = new Command<object>(_ => { }), LoadMore = new Command(() => { }), Selectable = true };
                var plain = new NonSelectableListView { BindingContext = context };
                plain.SetBinding(NonSelectableListView.TappedCommandProperty, "Tapped");
                plain.SetBinding(NonSelectableListView.SelectionEnabledProperty, "Selectable");
                var infinite = new InfiniteListView { BindingContext = context };
                infinite.SetBinding(InfiniteListView.TappedCommandProperty, "Tapped");
                infinite.SetBinding(InfiniteListView.LoadMoreCommandProperty, "LoadMore");

                Assert.Same(context.Tapped, plain.TappedCommand);
                Assert.True(plain.SelectionEnabled);
                Assert.Same(context.Tapped, infinite.TappedCommand);
                Assert.Same(context.LoadMore, infinite.LoadMoreCommand);
            });
        }

        [Fact]
        public void ScannerViewAndOverlaysTakeBoundValuesFromThePage()
        {
            HostPlatform.Run(() =>
            {
                var shadow = new ScannerOverlayShadow();
                shadow.SetBinding(ScannerOverlayShadow.WindowBackgroundColorProperty, "Overlay");
                var corners = new ScannerOverlayCorners();
                corners.SetBinding(ScannerOverlayCorners.ColorProperty, "Overlay");
                var scanner = new CortexScannerView();
                var context = new { Overlay = Color.Red };
                // Only the page gets the context. The controls inherit it, and the scanner view
                // passes it on to its inner Content.
                new ContentPage { Content = new StackLayout { Children = { shadow, corners, scanner } }, BindingContext = context };

                Assert.Equal(Color.Red, shadow.WindowBackgroundColor);
                Assert.Equal(Color.Red, corners.Color);
                Assert.Same(context, scanner.Content.BindingContext);
            });
        }

        [Fact]
        public void ExpandableViewShowsDetailsAfterATap()
        {
            HostPlatform.Run(() =>
            {
                var details = new Label { Text = "Operator" };
                var view = new ExpandableView { Summary = new Label { Text = "Branch" }, Details = details };
                // Details start hidden and become visible through the view's own tap recognizer.
                Assert.False(details.IsVisible);

                view.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(view);

                Assert.True(details.IsVisible);
            });
        }

        [Fact]
        public void BarcodeValidatorChecksTheEan13CheckDigit()
        {
            var validator = new BarcodeValidator();

            // Worked check: the digits 400638133393, weighted 1,3,1,3 and so on, sum to 89, and
            // (10 - 89 % 10) % 10 = 1. So the last digit must be 1, and 2 fails.
            Assert.True(validator.Validate(BarcodeType.EAN_13, "4006381333931"));
            Assert.False(validator.Validate(BarcodeType.EAN_13, "4006381333932"));
        }
    }
}
