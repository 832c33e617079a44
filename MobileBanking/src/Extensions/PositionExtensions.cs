/*
 * Checks whether a map or entity position equals one fixed default coordinate pair.
 */
using Pos = Xamarin.Forms.Maps.Position;

namespace MobileBanking.Extensions
{
    public static class PositionExtensions
    {
        private static bool IsDefaultPosition(double latitude, double longitude)
        {
            // Exact double equality, so only a position holding exactly these literal values
            // counts; a nearby computed point does not.
            return latitude == 42.8864 && longitude == -78.8784;
        }

        public static bool IsDefaultPosition(this Pos position)
        {
            return IsDefaultPosition(position.Latitude, position.Longitude);
        }

        public static bool IsDefaultPosition(this Models.Entity.Position position)
        {
            return IsDefaultPosition(position.Latitude, position.Longitude);
        }
    }
}
