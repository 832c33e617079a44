using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.About
{
    /// <summary>
    /// Request for available ATM/Branch locations
    /// </summary>
    public class LocationsRequest : ClientRequest
    {
        /// <summary>
        /// Include ATMs in response
        /// </summary>
        public bool GetAtms { get; set; }
        /// <summary>
        /// Latitude of requester
        /// </summary>
        public double Latitude { get; set; }
        /// <summary>
        /// Longitude of requester
        /// </summary>
        public double Longitude { get; set; }
        /// <summary>
        /// Radius to search for locations
        /// </summary>
        public double Radius { get; set; } = 10;
        
        /// <summary>
        /// Radius keeps its initializer of 10 here; latitude and longitude stay 0.
        /// </summary>
        public LocationsRequest()
        {
        }

        /// <summary>
        /// Builds a header from only a client id and app type, with no session data. Radius stays
        /// 10.
        /// </summary>
        public LocationsRequest(int clientId, ApplicationType appType)
            : base (clientId, appType)
        {
        }

        /// <summary>
        /// The given radius replaces the default of 10.
        /// </summary>
        public LocationsRequest(ClientHeader header, bool getAtms, double latitude,
            double longitude, double radius) : base(header)
        {
            GetAtms = getAtms;
            Latitude = latitude;
            Longitude = longitude;
            // No range check, so zero or negative radius is passed as is.
            Radius = radius;
        }
    }
}
