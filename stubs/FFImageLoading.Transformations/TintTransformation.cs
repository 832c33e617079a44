// Stand-in for FFImageLoading.Transformations: a colour tint (solid or blended) for CachedImage.
using System.Globalization;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        public TintTransformation() { }

        public TintTransformation(int r, int g, int b, int a)
        {
            R = r; G = g; B = b; A = a;
        }

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public TintTransformation(string hexColor)
        {
            var argb = uint.Parse(hexColor.TrimStart('#'), NumberStyles.HexNumber);
            if (hexColor.TrimStart('#').Length <= 6) argb |= 0xFF000000;
            A = (int)(argb >> 24); R = (int)(argb >> 16) & 255; G = (int)(argb >> 8) & 255; B = (int)argb & 255;
        }

        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
        public int A { get; set; }
        public bool EnableSolidColor { get; set; }

        public string Key => $"TintTransformation,R={R},G={G},B={B},A={A},EnableSolidColor={EnableSolidColor}";
    }
}
