using System;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Entity
{
    /// <summary>
    /// Session data
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Session Id
        /// </summary>
        public string SessionId { get; set; }
        /// <summary>
        /// How long until session expires (in mintues)
        /// </summary>
        public int ExpiresIn { get; set; }
        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Email address
        /// </summary>
        public string EmailAddress { get; set; }
        /// <summary>
        /// First name
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// Last name
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// Time zone of the client 
        /// </summary>
        public double ClientTimezone { get; set; }
        /// <summary>
        /// Timestamp of last login
        /// </summary>
        public DateTime LastLoginTime { get; set; }
        /// <summary>
        /// If the primary member is a joint member
        /// </summary>
        public bool JointMember { get; set; }
        /// <summary>
        /// If user is registered for monthly eStatements
        /// </summary>
        public bool EStatementRegistered { get; set; }
        /// <summary>
        /// If user is registered for yearly tax forms
        /// </summary>
        public bool TaxFormRegistered { get; set; }
        /// <summary>
        /// Role of the current user
        /// </summary>
        public AdminType AdminType { get; set; }

        /// <summary>
        /// Leaves every field at its default, so ExpiresIn is 0 and LastLoginTime is
        /// DateTime.MinValue until filled.
        /// </summary>
        public Session()
        {
            
        }
    }
}
