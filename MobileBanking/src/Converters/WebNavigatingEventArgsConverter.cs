/*
 * Non-generic subclass of GenericConverter for WebNavigatingEventArgs, for places that need a
 * concrete converter type.
 */
using Xamarin.Forms;

namespace MobileBanking.Converters
{
    public class WebNavigatingEventArgsConverter : GenericConverter<WebNavigatingEventArgs>
    {
    }
}
