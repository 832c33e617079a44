/*
 * Converts between an int? and entry text: null is shown as an empty string, and text that is not
 * a whole number reads back as null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class NullableIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a boxed int, including null, yields the empty string.
            var nullableInteger = value as int?;

            var result = string.Empty;

            if (nullableInteger.HasValue)
            {
                // ToString() formats with the current culture, not the culture passed to the
                // binding.
                result = nullableInteger.Value.ToString();
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueToConvert = value as string;

            int? result = null;

            // Uses the current culture and integer style, so "12.5", "", null and values beyond
            // the int range all give null.
            if (int.TryParse(valueToConvert, out var intValue))
            {
                result = intValue;
            }

            return result;
        }
    }
}
