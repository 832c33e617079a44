/*
 * Text entry control with a transparent background, so the layout behind shows through.
 */
using Xamarin.Forms;
namespace BraroFen
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
            BackgroundColor = Color.Transparent;
        }
    }

}
