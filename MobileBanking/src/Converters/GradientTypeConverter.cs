/*
 * Turns a XAML string of four comma-separated numbers, plus an optional fifth flag, into a
 * Gradient built from a start point, an end point and a relative-coordinates flag. The four
 * numbers are parsed with the invariant culture. In relative mode each coordinate is clamped into
 * 0..1. Null input, a part count other than four or five, or any number that fails to parse throws
 * InvalidOperationException.
 */
using MobileBanking.Models;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Converters
{
    [TypeConversion(typeof(Gradient))]
    public class GradientTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value != null)
            {
                // The split happens before any number is parsed, so each coordinate must use '.'
                // as its decimal point: "0,0,1,0.5" gives (0,0) to (1,0.5).
                string[] parts = value.Split(',');
                if ((parts.Length == 4) || (parts.Length == 5))
                {
                    if (
                        double.TryParse(parts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out double x1) &&
                        double.TryParse(parts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out double y1) &&
                        double.TryParse(parts[2], NumberStyles.Number, CultureInfo.InvariantCulture, out double x2) &&
                        double.TryParse(parts[3], NumberStyles.Number, CultureInfo.InvariantCulture, out double y2))
                    {
                        // Relative mode is the default. Only "f" or "false", in any case, as the
                        // fifth part turns it off; any other fifth value, such as "no", keeps it
                        // on.
                        bool useRelativeCoordinates = true;
                        if (parts.Length > 4)
                        {
                            if (parts[4].Equals("f", StringComparison.OrdinalIgnoreCase) || parts[4].Equals("false", StringComparison.OrdinalIgnoreCase))
                            {
                                useRelativeCoordinates = false;
                            }
                        }

                        // Example: "0,-0.5,1,2" becomes (0,0) to (1,1). Absolute values such as
                        // "0,0,200,400,false" are passed through unchanged.
                        if (useRelativeCoordinates)
                        {
                            x1 = SanitizeRelativeValue(x1);
                            y1 = SanitizeRelativeValue(y1);
                            x2 = SanitizeRelativeValue(x2);
                            y2 = SanitizeRelativeValue(y2);
                        }

                        return new Gradient(new Point(x1, y1), new Point(x2, y2), useRelativeCoordinates);
                    }
                }
            }

            // Reached for null, a wrong part count or any part that fails to parse.
            throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(Gradient)}");
        }

        /// <summary>
        /// Clamps into the closed range 0..1, so 1.7 becomes 1.0 and -0.2 becomes 0.0.
        /// </summary>
        private double SanitizeRelativeValue(double value)
        {
            if (value > 1.0)
            {
                return 1.0;
            }

            if (value < 0.0)
            {
                return 0.0;
            }

            return value;
        }
    }
}
