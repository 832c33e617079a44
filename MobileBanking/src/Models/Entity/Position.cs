using System;
using SQLite;

namespace MobileBanking.Models.Entity
{
    /// <summary>
    /// Represents location information stored on the device
    /// </summary>
    public class Position
    {
        /// <summary>
        /// Gets or sets the unique identifier for the position setting
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the latitude
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class
        /// </summary>
        public Position()
        {
            // A fresh key per instance, so every construction is a separate row unless Id is
            // overwritten.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class
        /// </summary>
        /// <param name="latitude">The latitude of the location</param>
        /// <param name="longitude">The longitude of the location</param>
        public Position(double latitude, double longitude) : this()
        {
            // Degrees are stored as given; there is no range check.
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
