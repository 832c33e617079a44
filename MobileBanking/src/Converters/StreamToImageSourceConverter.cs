/*
 * Wraps a bound Stream in an ImageSource so an Image can show it; a null value gives a null
 * source.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class StreamToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The factory hands back the bound Stream object captured by the lambda each time
                // it is called; it does not open a new stream.
                return ImageSource.FromStream(() => (System.IO.Stream)value);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a StreamImageSource gives a value back; any other image source, or null, yields
            // null.
            if (value is StreamImageSource streamImageSource)
            {
                return streamImageSource.Stream;
            }

            return null;
        }
    }
}
