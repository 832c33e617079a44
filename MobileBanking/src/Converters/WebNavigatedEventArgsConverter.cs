/*
 * Non-generic subclass of GenericConverter for WebNavigatedEventArgs, for places that need a
 * concrete converter type.
 */
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class WebNavigatedEventArgsConverter : GenericConverter<WebNavigatedEventArgs>
    {
    }
}
