using System.Collections.Generic;

namespace HomeBanking.Api.Gateway.Shared
{
    /// <summary>
    /// Well known constants
    /// </summary>
    public static class WellKnownData
    {
        /// <summary>
        /// Well-known const data for access token requests
        /// </summary>
        public static class AccessTokenRequest
        {
            /// <summary>
            /// Access Token Scope
            /// </summary>
            public const string Scope = "scope";

            /// <summary>
            /// Grant Type, must be client_credentials
            /// </summary>
            public static readonly KeyValuePair<string, string> GrantType = new KeyValuePair<string, string>("grant_type", "client_credentials");
        }

        /// <summary>
        /// WWW Authorization schemes
        /// </summary>
        public static class AuthorizationSchemes
        {
            /// <summary>
            /// Basic Authorization
            /// </summary>
            public const string Basic = "Basic";

            /// <summary>
            /// Bearer (OAuth) Authorization
            /// </summary>
            public const string Bearer = "Bearer";
        }
    }
}
