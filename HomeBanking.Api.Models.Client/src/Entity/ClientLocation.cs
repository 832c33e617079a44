using System;
using System.ComponentModel.DataAnnotations;

namespace HomeBanking.Api.Models.Client.Entity
{
    /// <summary>
    /// Physical locations for banking.  Based on the LocationType, this can have limited use of the data.
    /// </summary>
    public class ClientLocation
    {
        /// <summary>
        /// Type of location, used to determine what additional data is populated.
        /// </summary>
        public LocationType LocationType { get; set; }
        /// <summary>
        /// Name of the location
        /// </summary>
        [Required]
        public string Name { get; set; }
        /// <summary>
        /// The description of the location (full name of branch, etc.)  Description is provided for this.  If not, then Name is used.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Address line 1 of the location (Also used as portion of ATM key if ATM doesn't have an ID)
        /// </summary>
        [Required]
        public string Address1 { get; set; }
        /// <summary>
        /// Address line 2 of the location
        /// </summary>
        public string Address2 { get; set; }
        /// <summary>
        /// City of the location
        /// </summary>
        [Required]
        public string City { get; set; }
        /// <summary>
        /// State of the location
        /// </summary>
        [Required, StringLength(2)]
        public string State { get; set; }
        /// <summary>
        /// Zip of the location
        /// </summary>
        [Required, StringLength(10)]
        public string Zip { get; set; }
        /// <summary>
        /// Primary phone of the branch
        /// </summary>
        [Required]
        public string PhoneMain { get; set; }
        /// <summary>
        /// Phone for teller of the branch
        /// </summary>
        [Required]
        public string PhoneAlt { get; set; }
        /// <summary>
        /// Fax of the branch
        /// </summary>
        [Required, StringLength(15)]
        public string Fax { get; set; }
		/// <summary>
		/// Latitude of the location
		/// </summary>
		public double Latitude { get; set; }
		/// <summary>
		/// Longitude of the location
		/// </summary>
		public double Longitude { get; set; }
		/// <summary>
		/// Start time for Sunday
		/// </summary>
		public TimeSpan SundayOpen { get; set; }
        /// <summary>
        /// End time for Sunday
        /// </summary>
        public TimeSpan SundayClose { get; set; }
        /// <summary>
        /// Start time for Monday
        /// </summary>
        public TimeSpan MondayOpen { get; set; }
        /// <summary>
        /// End time for Monday
        /// </summary>
        public TimeSpan MondayClose { get; set; }
        /// <summary>
        /// Start time for Tuesday
        /// </summary>
        public TimeSpan TuesdayOpen { get; set; }
        /// <summary>
        /// End time for Tuesday
        /// </summary>
        public TimeSpan TuesdayClose { get; set; }
        /// <summary>
        /// Start time for Wednesday
        /// </summary>
        public TimeSpan WednesdayOpen { get; set; }
        /// <summary>
        /// End time for Wednesday
        /// </summary>
        public TimeSpan WednesdayClose { get; set; }
        /// <summary>
        /// Start time for Thursday
        /// </summary>
        public TimeSpan ThursdayOpen { get; set; }
        /// <summary>
        /// End time for Thursday
        /// </summary>
        public TimeSpan ThursdayClose { get; set; }
        /// <summary>
        /// Start time for Friday
        /// </summary>
        public TimeSpan FridayOpen { get; set; }
        /// <summary>
        /// End time for Friday
        /// </summary>
        public TimeSpan FridayClose { get; set; }
        /// <summary>
        /// Start time for Saturday
        /// </summary>
        public TimeSpan SaturdayOpen { get; set; }
        /// <summary>
        /// End time for Saturday
        /// </summary>
        public TimeSpan SaturdayClose { get; set; }
        /// <summary>
        /// Are the hours populated
        /// </summary>
        public bool HoursAvailable { get; set; }
        /// <summary>
        /// If true, hours are not needed.
        /// </summary>
        public bool Open24Hours { get; set; }

        /// <summary>
        /// Leaves every field at its default: the Required strings are null and all open and close
        /// times are zero. HoursAvailable and Open24Hours say whether those times mean anything.
        /// The data annotations are checked only when a validator is run over the object, so
        /// nothing here enforces them.
        /// </summary>
        public ClientLocation()
        {
        }
    }
}
