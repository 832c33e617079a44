/*
 * Reports whether a bound string has any content, for one-way bindings such as visibility.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and "" give false; any other string, even " ", gives true; a non-string value
            // makes the cast throw.
            return string.IsNullOrEmpty((string)value) == false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
