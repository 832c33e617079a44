/*
 * Shows a decimal? unchanged and turns entered text back into a decimal?, giving null for anything
 * that does not parse.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class NullableDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueToConvert = value as string;

            decimal? result = null;

            // Parses with currency style in the binding's culture, so in en-US "$1,234.50" gives
            // 1234.50, while null, empty or non-numeric text leaves the result null.
            if (decimal.TryParse(valueToConvert, NumberStyles.Currency, culture, out var decimalValue))
            {
                result = decimalValue;
            }

            return result;
        }
    }
}
