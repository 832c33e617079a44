/*
 * Converts Xamarin.Forms colours, whose channels run from 0 to 1, into 0..255 integer form, either
 * as a hex string or as the channels of an image tint transformation.
 */
using FFImageLoading.Transformations;
using System;
using Xamarin.Forms;

namespace MobileBanking.Extensions
{
    public static class ColorExtensions
    {
        public static string ToHexString(this Color color, bool includeAlpha = true)
        {
            // Scaling truncates rather than rounds: 0.5 becomes 127, since 127.5 is cut to 127.
            int r = (int)(color.R * 255);
            int g = (int)(color.G * 255);
            int b = (int)(color.B * 255);
            int a = (int)(color.A * 255);

            string alpha = (includeAlpha) ? $"{a:X2}" : String.Empty;

            // Alpha comes first: opaque red gives "#FFFF0000", or "#FF0000" without alpha.
            return $"#{alpha}{r:X2}{g:X2}{b:X2}";
        }

        public static void SetTintColor(this TintTransformation transformation, Color color)
        {
            // Uses the same truncating 0..255 scaling as ToHexString, so the tint matches the hex
            // form of the same colour.
            transformation.R = (int)(color.R * 255);
            transformation.G = (int)(color.G * 255);
            transformation.B = (int)(color.B * 255);
            transformation.A = (int)(color.A * 255);
        }
    }
}
