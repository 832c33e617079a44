using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    /// <summary>
    /// An abstract class to allow for generics on value converters
    /// </summary>
    /// <typeparam name="T">The type the value is converted to</typeparam>
    public abstract class GenericConverter<T> : IValueConverter
    {
        /// <summary>
        /// A direct cast: a value of a different type throws InvalidCastException, and null works
        /// only for reference or nullable T.
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
            => (T)value;

        /// <summary>
        /// One-way only; a TwoWay binding would throw here.
        /// </summary>
        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
            => throw new NotSupportedException();
    }
}
