using System;
using System.Globalization;
using Xamarin.Forms;

namespace LabelPrinter
{
    /// <summary>
    /// Binds a view to the opposite of a bool.
    /// </summary>
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
