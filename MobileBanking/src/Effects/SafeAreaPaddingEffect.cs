using Xamarin.Forms;

namespace MobileBanking.Effects
{
    /// <summary>
    /// Changes the padding on an element to coincide with the recommended safe area for the given platform
    /// </summary>
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        /// <summary>
        /// Gets or sets a bit mask indicating the Safe Area edges to apply padding to
        /// </summary>
        public Edges PaddingEdges { get; set; }

        /// <summary>
        /// Initialize a new instance of the <see cref="SafeAreaPaddingEffect"/> class
        /// </summary>
        public SafeAreaPaddingEffect() : base("MobileBanking.SafeAreaPaddingEffect")
        {
        }
    }
}
