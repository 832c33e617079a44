/*
 * An Entry subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public class OtpEntry : Entry
    {
        public OtpEntry()
        {
        }
    }
}
