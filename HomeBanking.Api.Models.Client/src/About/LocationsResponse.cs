using System.Collections.Generic;
using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Entity;

namespace HomeBanking.Api.Models.Client.About
{
    /// <summary>
    /// Response for ATM/Branch locations
    /// </summary>
    public class LocationsResponse : ClientResponse
    {
        /// <summary>
        /// Locations 
        /// </summary>
        public IEnumerable<ClientLocation> Locations { get; set; }
        /// <summary>
        /// Is there any ATMs in the location response
        /// </summary>
        public bool HasAtms { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization; Locations stays null.
        /// </summary>
        public LocationsResponse()
        {
        }

        /// <summary>
        /// Locations stays null on this path.
        /// </summary>
        public LocationsResponse(Header header, bool hasAtms)
            : base(header)
        {
            HasAtms = hasAtms;
        }

        public LocationsResponse(Header header, bool hasAtms, IEnumerable<ClientLocation> locations) : this(header, hasAtms)
        {
            // HasAtms is set again here after the chained constructor already set it to the same
            // value.
            HasAtms = hasAtms;
            Locations = locations;
        }
    }
}
