/*
 * Maps a remote deposit item status to a display colour for one-way bindings, with a themed
 * fallback.
 */
using HomeBanking.Api.Models.Client;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class RemoteDepositItemStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed RemoteDepositItemStatus; null makes the unboxing throw.
            switch ((RemoteDepositItemStatus)value)
            {
                case RemoteDepositItemStatus.Approved:
                    return Color.Green;
                case RemoteDepositItemStatus.Pending:
                    return Color.Goldenrod;
                case RemoteDepositItemStatus.Rejected:
                    return Color.DarkRed;
            }

            // Any other status uses the app resource "TextColor", so that key must exist in
            // Application.Current.Resources.
            return Application.Current.Resources["TextColor"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotImplementedException();
        }
    }
}
