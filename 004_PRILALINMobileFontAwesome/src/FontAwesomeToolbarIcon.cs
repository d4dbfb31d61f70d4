/*
 * Gives a Xamarin.Forms toolbar item a bindable string, AwesomeIcon, stored in the bindable
 * property store that both the accessor and the change callback go through.
 */
using Xamarin.Forms;

namespace PRILALIN.Mobile.FontAwesome {
    public class FontAwesomeToolbarIcon : ToolbarItem {
        /// <summary>
        /// Defaults to null and binds one way. After a change, the callback checks the type before
        /// casting, writes the new value back through the accessor and raises PropertyChanged under
        /// the same name.
        /// </summary>
        public static readonly BindableProperty AwesomeIconProperty = BindableProperty.Create("AwesomeIcon", typeof(string),
                                                                         typeof(FontAwesomeToolbarIcon), null, BindingMode.OneWay, null,
                                                                         (bindable, value, newValue) =>
                                                                         {
                                                                             if (bindable is FontAwesomeToolbarIcon) {
                                                                                 (bindable as FontAwesomeToolbarIcon).AwesomeIcon = (string)newValue;
                                                                                 (bindable as FontAwesomeToolbarIcon).OnPropertyChanged("AwesomeIcon");
                                                                             }
                                                                         }, null, null, null);


        public FontAwesomeToolbarIcon() {
        }

        /// <summary>
        /// Reads and writes through GetValue and SetValue, so code and bindings share one stored
        /// value.
        /// </summary>
        public string AwesomeIcon {
            get{ return (string)GetValue(AwesomeIconProperty); }
            set{ SetValue(AwesomeIconProperty, value); }
        }


    }
}
