/*
 * ListView that runs a load-more command when the last item scrolls into view and runs a tap
 * command with the tapped item. It can also clear selection at once. The constructor uses element
 * recycling and hooks ItemAppearing, ItemSelected and ItemTapped, and the finalizer unhooks them.
 * Paging reacts only when ItemsSource implements IList. For grouped data, the last item of the
 * last group is the trigger, and ListViewGrouping supplies such keyed groups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    public class InfiniteListView : ListView
    {
        public InfiniteListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            this.ItemAppearing += InfiniteListView_ItemAppearing;
            this.ItemSelected += OnItemSelected;
            this.ItemTapped += OnTap;
        }

        /// <summary>
        /// Reads the command through the sender rather than this instance. If no
        /// Command&lt;object&gt; is set, or CanExecute rejects the item, the tap does nothing.
        /// </summary>
        private void OnTap(object sender, ItemTappedEventArgs e)
        {
            if (((InfiniteListView)sender)?.GetValue(TappedCommandProperty) is Command<object> cmd)
            {
                if (cmd.CanExecute(e.Item))
                {
                    cmd.Execute(e.Item);
                }
            }
        }

        public static readonly BindableProperty LoadMoreCommandProperty =
          BindableProperty.Create("LoadMoreCommand", typeof(ICommand), typeof(InfiniteListView), null, BindingMode.OneWay);

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        /// <summary>
        /// Typed as Command&lt;object&gt; rather than ICommand, so the type test in OnTap matches
        /// only that class.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
         BindableProperty.Create("TappedCommand", typeof(Command<object>), typeof(InfiniteListView), null, BindingMode.OneWay);


        public Command<object> TappedCommand
        {
            get { return (Command<object>)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to true here, so rows stay selected unless a binding turns this off.
        /// </summary>
        public static readonly BindableProperty SelectionEnabledProperty =
         BindableProperty.Create("SelectionEnabled", typeof(bool), typeof(InfiniteListView), true, BindingMode.OneWay);

        public bool SelectionEnabled
        {
            get { return (bool)GetValue(SelectionEnabledProperty); }
            set { SetValue(SelectionEnabledProperty, value); }
        }

        /// <summary>
        /// Checks every appearing item against the end of the source; the comparison is by
        /// reference, so only the exact last object triggers loading.
        /// </summary>
        private void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ItemsSource as IList;

            if (items == null) return;

            var last = items[items.Count - 1];
            if (last == null) return;
            // With grouped data the last element is itself a list, so it steps into it and takes
            // its last item. For example, groups [A,B] and [C,D] give D. Only one level is
            // unwrapped.
            if (last is IList) last = (last as IList)[(last as IList).Count - 1];
            if (last != e.Item) return;
            // Passes null to both CanExecute and Execute, so the command receives no item or
            // position.
            if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null)) LoadMoreCommand.Execute(null);
        }



        /// <summary>
        /// Clears SelectedItem whenever SelectionEnabled is false, so a tap still reaches OnTap but
        /// no row stays highlighted.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs selectedItemChangedEventArgs)
        {
            var listViewEx = (InfiniteListView)sender;
            var argValue = listViewEx?.GetValue(SelectionEnabledProperty);
            if (listViewEx != null && (argValue == null || !(bool)argValue))
            {
                listViewEx.SelectedItem = null;
            }
        }

        /// <summary>
        /// Keyed group for grouped lists. The constructor adds items through Items, so they go in
        /// without collection-changed notifications; only later changes notify.
        /// </summary>
        public class ListViewGrouping<K, T> : ObservableCollection<T>
        {
            public K Key { get; private set; }
            public ListViewGrouping(K key, IEnumerable<T> items)
            {
                this.Key = key;
                foreach (var item in items)
                {
                    this.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// The finalizer detaches the three handlers, but it runs only after the list is already
        /// unreachable.
        /// </summary>
        ~InfiniteListView()
        {
            this.ItemAppearing -= InfiniteListView_ItemAppearing;
            this.ItemSelected -= OnItemSelected;
            this.ItemTapped -= OnTap;
        }
    }
}
