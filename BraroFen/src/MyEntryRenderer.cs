/*
 * An Entry subclass whose only change is a transparent background, set in its constructor.
 */
using Xamarin.Forms;

namespace BraroFen
{
    public class MyEntryRenderer : Entry
    {

        public MyEntryRenderer()
        {
            BackgroundColor = Color.Transparent;
        }
    }
}
