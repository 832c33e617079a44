using System;
using SQLite;

namespace MobileBanking.Models.Entity
{
    /// <summary>
    /// One row per remembered user. Id defaults to Guid.Empty because, unlike the other entities,
    /// no constructor assigns it. DeviceId and DeviceVerification identify this device to the
    /// server, and LastLogin is DateTime.MinValue until the first login is recorded.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Gets or sets the unique identifier for the user
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the username associated with the device
        /// </summary>
        public String Username { get; set; }
        
        /// <summary>
        /// Gets or sets the value indicating where the username should be remembered
        /// </summary>
        public bool RememberMe { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier for the device
        /// </summary>
        public Guid DeviceId { get; set; }

        /// <summary>
        /// Gets or sets a verification token for the device
        /// </summary>
        public string DeviceVerification { get; set; }

        /// <summary>
        /// Gets or sets the last time a successful login was performed
        /// </summary>
        public DateTime LastLogin { get; set; }
    }
}
