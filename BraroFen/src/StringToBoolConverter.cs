/*
 * Binding converter to bool: null is false, any non-string object is true, and a string is true
 * only if it holds non-whitespace text. ConvertBack always throws.
 */
using System;
using Xamarin.Forms;

namespace BraroFen
{
    public class StringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is string == false)
                return true;
            return !string.IsNullOrWhiteSpace(value as string);

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();

        }
    }
}
