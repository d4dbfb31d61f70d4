/*
 * Exercises BlockingCommand and TileMenu from the platform library. The BlockingCommand test runs
 * on the test thread. It uses a TaskCompletionSource to hold the first command's run open, so two
 * commands that share one owner can be checked both while it is busy and after it ends. The
 * TileMenu tests run inside HostPlatform.Run and find tiles through the menu's Children and their
 * grid cells.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using LabelPrinter.Host;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Controls;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    public class PlatformCommandTests
    {
        /// <summary>
        /// HostPlatform.Init runs once, before any test in the class touches Xamarin.Forms types.
        /// </summary>
        static PlatformCommandTests() => HostPlatform.Init();

        [Fact]
        public void BlockingCommandRefusesASecondRunWhileTheFirstRuns()
        {
            var owner = new object();
            var gate = new TaskCompletionSource<bool>();
            int runs = 0, otherRuns = 0;
            // The run stays pending until gate is completed, which keeps the shared owner busy for
            // the calls below.
            ICommand command = new BlockingCommand(async () => { runs++; await gate.Task; }, owner);
            ICommand other = new BlockingCommand(() => { otherRuns++; return Task.CompletedTask; }, owner);

            command.Execute(null);
            // A second Execute on the same command and an Execute on another command with the same
            // owner are both expected to be dropped, leaving runs at 1 and otherRuns at 0.
            command.Execute(null);
            other.Execute(null);

            Assert.Equal(1, runs);
            Assert.Equal(0, otherRuns);
            Assert.False(((BlockingCommand)command).CanExecute);
            gate.SetResult(true);
            // Polls for up to 5 seconds, because the command may become executable again only
            // after the awaited task's continuation has run.
            Assert.True(SpinWait.SpinUntil(() => ((BlockingCommand)command).CanExecute, 5000));
            other.Execute(null);
            Assert.Equal(1, otherRuns);
        }

        [Fact]
        public void TileMenuTileRunsItsCommandWhenTapped()
        {
            HostPlatform.Run(() =>
            {
                string tapped = null;
                var menu = new TileMenu
                {
                    ItemsSource = new ObservableCollection<TileMenuItem>
                    {
                        new TileMenuItem { Text = "Settings", FaIcon = "fal fa-cog", Order = 2, Enabled = true, Command = new BlockingCommand(async () => tapped = "Settings") },
                        new TileMenuItem { Text = "Print", FaIcon = "fal fa-tags", Order = 1, Enabled = true, Command = new BlockingCommand(async () => tapped = "Print") },
                    }
                };
                // Settings has Order 2 and Print has Order 1, so the test expects Settings at row
                // 0, column 1, even though Settings comes first in the source.
                var tile = menu.Children.OfType<CustomButton>().Single(b => Grid.GetRow(b) == 0 && Grid.GetColumn(b) == 1);

                tile.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(tile);

                Assert.Equal("Settings", tapped);
            });
        }

        [Fact]
        public void TileMenuGreysOutItsOwnTileAndANewSourceReplacesTheTiles()
        {
            HostPlatform.Run(() =>
            {
                var print = new TileMenuItem { Text = "Print", FaIcon = "fal fa-tags", Enabled = true };
                var menu = new TileMenu { ItemsSource = new ObservableCollection<TileMenuItem> { print } };
                // A second menu holds an equal-looking item, so disabling print must grey out only
                // the first menu's own tile.
                new TileMenu { ItemsSource = new ObservableCollection<TileMenuItem> { new TileMenuItem { Text = "Print", FaIcon = "fal fa-tags", Enabled = true } } };

                print.Enabled = false;
                Assert.False(menu.Children.Single().IsEnabled);

                menu.ItemsSource = new ObservableCollection<TileMenuItem> { new TileMenuItem { Text = "Stack", Enabled = true }, new TileMenuItem { Text = "Info", Enabled = true } };
                Assert.Equal(new[] { "Stack", "Info" }, menu.Children.Select(tile => ((TileMenuItem)tile.BindingContext).Text));
                // Two items fit in one row, so the rows from before are expected to be gone once
                // the source is replaced.
                Assert.Single(menu.RowDefinitions);
            });
        }
    }
}
