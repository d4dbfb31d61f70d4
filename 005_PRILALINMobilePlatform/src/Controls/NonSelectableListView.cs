/*
 * Recycling ListView that runs a bound Command<object> with each tapped item and clears selection
 * unless SelectionEnabled is true. Tap and selection handling match InfiniteListView, but there is
 * no paging. SelectionEnabled defaults to false here, so rows do not stay selected by default.
 */
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    public class NonSelectableListView : ListView
    {
        public NonSelectableListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            this.ItemSelected += OnItemSelected;
            this.ItemTapped += OnTap;
        }

        public static readonly BindableProperty TappedCommandProperty =
         BindableProperty.Create("TappedCommand", typeof(Command<object>), typeof(NonSelectableListView), null, BindingMode.OneWay);


        public Command<object> TappedCommand
        {
            get { return (Command<object>)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to false, the opposite of InfiniteListView, so selection is cleared unless a
        /// binding sets it to true.
        /// </summary>
        public static readonly BindableProperty SelectionEnabledProperty =
         BindableProperty.Create("SelectionEnabled", typeof(bool), typeof(NonSelectableListView), false, BindingMode.OneWay);

        public bool SelectionEnabled
        {
            get { return (bool)GetValue(SelectionEnabledProperty); }
            set { SetValue(SelectionEnabledProperty, value); }
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs selectedItemChangedEventArgs)
        {
            var listViewEx = (NonSelectableListView)sender;
            var argValue = listViewEx?.GetValue(SelectionEnabledProperty);
            // A null property value is treated the same as false, and both clear the selection.
            if (listViewEx != null && (argValue == null || !(bool)argValue))
            {
                listViewEx.SelectedItem = null;
            }
        }

        private void OnTap(object sender, ItemTappedEventArgs e)
        {
            // The command runs only if it is a Command<object> and CanExecute accepts the tapped
            // item.
            if (((NonSelectableListView)sender)?.GetValue(TappedCommandProperty) is Command<object> cmd)
            {
                if (cmd.CanExecute(e.Item))
                {
                    cmd.Execute(e.Item);
                }
            }
        }

        /// <summary>
        /// Unhooks the two handlers attached in the constructor.
        /// </summary>
        ~NonSelectableListView()
        {
            this.ItemSelected -= OnItemSelected;
            this.ItemTapped -= OnTap;
        }
    }
}
