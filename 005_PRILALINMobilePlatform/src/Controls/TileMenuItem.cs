/*
 * Holds one menu tile's display settings and command, and raises change notification only for
 * Enabled.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PRILALIN.Mobile.Platform.Controls
{
    public class TileMenuItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _enabled = true;

        public Xamarin.Forms.Color BackgroundColor { get; set; }
        public string FaIcon { get; set; }
        public Xamarin.Forms.Color TextColor { get; set; }
        public string Text { get; set; }
        public double TextSize { get; set; }
        public double IconSize { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// Enabled starts true, and bindings are notified of changes to it alone, since the other
        /// properties raise no event when set.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                // CallerMemberName supplies "Enabled" as the property name here.
                OnPropertyChanged();
            }
        }
        public System.Windows.Input.ICommand Command { get; set; }

        /// <summary>
        /// When no handler is attached, the null-conditional call does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
