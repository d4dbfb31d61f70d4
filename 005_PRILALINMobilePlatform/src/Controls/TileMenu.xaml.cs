/*
 * Builds a two-column grid of tile buttons from an observable collection of menu items, sorted by
 * their Order value. Each item's PropertyChanged event is routed to this menu's handler. The
 * handler finds the item's tile by matching Text and updates its enabled state and color. When a
 * new collection is assigned, the old items are unsubscribed and the grid is rebuilt from scratch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PRILALIN.Mobile.FontAwesome;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRILALIN.Mobile.Platform.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TileMenu : Grid
    {
        /// <summary>
        /// The declared type is IEnumerable, but the change callback ignores any value that is not
        /// an ObservableCollection of TileMenuItem, and the property getter casts to that type.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                propertyName: "ItemsSource",
                returnType: typeof(System.Collections.IEnumerable),
                declaringType: typeof(TileMenu), defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null, propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// This menu's grid, where its items' property changes look up their tiles.
        /// </summary>
        private Grid _menuGrid = null;

        public TileMenu()
        {
            InitializeComponent();
            TileGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            // The instance handler looks tiles up through this field, so it must point at the same
            // grid the static rebuild fills.
            _menuGrid = TileGrid;
        }

        public ObservableCollection<TileMenuItem> ItemsSource
        {
            get => (ObservableCollection<TileMenuItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // If the new value is null or of another type, the method returns early, so the
            // previous tiles and subscriptions stay in place.
            if (!(bindable is TileMenu tileMenu) || !(newValue is ObservableCollection<TileMenuItem>)) return;

            // A new source replaces the tiles and rows of the old one.
            if (oldValue is ObservableCollection<TileMenuItem> oldItems)
                foreach (var oldItem in oldItems)
                    oldItem.PropertyChanged -= tileMenu.PropertyChangedEvent;
            tileMenu.TileGrid.Children.Clear();
            tileMenu.TileGrid.RowDefinitions.Clear();

            // OrderBy is a stable sort, so items with equal Order keep their collection order.
            var itemsList = ((ObservableCollection<TileMenuItem>)newValue).OrderBy(m => m.Order).ToList();

            for (var i = 0; i < itemsList.Count; i++)
            {
                var menuItem = itemsList[i];
                // Subscribes each item to this menu's handler, until another source replaces it.
                menuItem.PropertyChanged += tileMenu.PropertyChangedEvent;
                var tile = CreateTile(menuItem);

                // A new star-height row is added at each even index, so all rows share the height
                // equally. With five items, rows are added at indices 0, 2 and 4, giving three
                // rows. Item 3 goes to column 1, row 1, and item 4 sits alone in column 0, row 2.
                if (i % 2 == 0)
                    tileMenu.TileGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});
                tileMenu.TileGrid.Children.Add(tile, i % 2, i / 2);
            }
        }

        /// <summary>
        /// The button's BindingContext is set to the item, and PropertyChangedEvent relies on it to
        /// match tiles back to items.
        /// </summary>
        private static CustomButton CreateTile(TileMenuItem menuItem)
        {
            var button = new CustomButton
            {
                BackgroundColor = menuItem.Enabled ? menuItem.BackgroundColor : Color.FromHex("#848484"),
                IsEnabled = menuItem.Enabled,
                CornerRadius = 0,
                HasShadow = false,
                BindingContext = menuItem
            };

            // Add command
            var tapRecognizer = button.GestureRecognizers.FirstOrDefault(g => g is TapGestureRecognizer) as TapGestureRecognizer;
            // If the button carries no TapGestureRecognizer, the item's Command is never attached.
            if (tapRecognizer != null)
                tapRecognizer.Command = menuItem.Command;

            // Create content layout
            var contentGrid = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill
            };

            // Add icon
            contentGrid.Children.Add(new FontAwesomeIcon
            {
                Text = menuItem.FaIcon,
                FontSize = menuItem.IconSize > 0 ? menuItem.IconSize : 50,
                TextColor = menuItem.TextColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            });

            // Add text
            contentGrid.Children.Add(new Label
            {
                Text = menuItem.Text,
                FontSize = menuItem.TextSize > 0 ? menuItem.TextSize : Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = menuItem.TextColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center
            });

            // The icon falls back to size 50, and the label to the platform's Medium size, when
            // the item's size is zero or negative.
            button.Content = contentGrid;
            return button;
        }

        private void PropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is TileMenuItem item)) return;
            // Every child is cast to CustomButton with a TileMenuItem context. If two items share
            // the same Text, the first matching tile is the one updated.
            var btn = _menuGrid.Children.FirstOrDefault(i => ((TileMenuItem)((CustomButton)i).BindingContext).Text.Equals(item.Text));
            if (!(btn is CustomButton button)) return;

            switch (e.PropertyName)
            {
                // Only the Enabled property is handled; other property changes leave the tile
                // unchanged.
                case "Enabled":
                    button.IsEnabled = item.Enabled;
                    // Applies the same gray-when-disabled rule as CreateTile, so a toggled tile
                    // looks like a freshly built one.
                    button.BackgroundColor = (item.Enabled) ? item.BackgroundColor : Color.FromHex("#848484");
                    break;
            }
        }
    }
}
