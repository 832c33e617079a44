using Xamarin.Forms;

namespace MobileBanking.Extensions
{
    public static class VisualElementExtensions
    {
        /// <summary>
        /// The element's top-left corner on the screen: its position plus that of every element
        /// holding it, less what scroll views have scrolled.
        /// </summary>
        public static (double X, double Y) GetScreenCoordinates(this VisualElement element)
        {
            double x = 0, y = 0;

            for (Element current = element; current != null; current = current.Parent)
            {
                if (current is VisualElement visual)
                {
                    x += visual.X + visual.TranslationX;
                    y += visual.Y + visual.TranslationY;
                }

                if (current is ScrollView scroll && current != element)
                {
                    x -= scroll.ScrollX;
                    y -= scroll.ScrollY;
                }
            }

            return (x, y);
        }
    }
}
