/*
 * Holds one scanned barcode and how many labels to print for it, for data binding. Each setter
 * stores the value, then raises PropertyChanged named after the property, even when the value is
 * unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LabelPrinter.Models
{
    /// <summary>
    /// A captured barcode and how many labels to print for it.
    /// </summary>
    public class ScannedArticleModel : INotifyPropertyChanged
    {
        private string _barcode;
        /// <summary>
        /// Starts at 1, so a new scan asks for one label.
        /// </summary>
        private int _amount = 1;

        public string Barcode
        {
            get => _barcode;
            set { _barcode = value; OnPropertyChanged(); }
        }

        public int Amount
        {
            get => _amount;
            set { _amount = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
