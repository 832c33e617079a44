/*
 * Describes a gradient by its start and end points and can be parsed from markup through
 * GradientTypeConverter. Points are relative by default, and the parameterless constructor puts
 * both at the origin.
 */
using MobileBanking.Converters;
using Xamarin.Forms;

namespace MobileBanking.Models
{
    [TypeConverter(typeof(GradientTypeConverter))]
    public class Gradient
    {
        public Gradient()
        {
            StartPoint = new Point();
            EndPoint = new Point();
            ArePointsRelative = true;
        }

        public Gradient(Point startPoint, Point endPoint, bool arePointsRelative = true)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            ArePointsRelative = arePointsRelative;
        }

        /// <summary>
        /// Builds the two points from coordinates, so (0, 0, 1, 1) gives a start of (0,0) and an
        /// end of (1,1), still relative unless told otherwise.
        /// </summary>
        public Gradient(double x0, double y0, double x1, double y1, bool arePointsRelative = true)
            : this(new Point(x0, y0), new Point(x1, y1), arePointsRelative)
        {
        }

        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public bool ArePointsRelative { get; set; }
    }
}
