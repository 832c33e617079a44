/*
 * Negates a bool in both directions, so a two-way binding gets back the value it started with.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; null or any other type makes the cast throw.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
