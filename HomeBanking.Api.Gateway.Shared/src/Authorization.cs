/*
 * Builds Authorization header values: Basic from a username and password, used for the token
 * request, and Bearer from a token, used for API calls.
 */
using System;
using System.Net.Http.Headers;
using System.Text;

namespace HomeBanking.Api.Gateway.Shared
{
    public static class Authorization
    {
        public static AuthenticationHeaderValue GetBasicAuth(string username, string password)
        {
            // Username "a" and password "b" give "a:b", sent as "YTpi".
            var authParameter = Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", username, password)));
            return new AuthenticationHeaderValue(WellKnownData.AuthorizationSchemes.Basic, authParameter);
        }

        public static AuthenticationHeaderValue GetOAuth(string token)
        {
            return new AuthenticationHeaderValue(WellKnownData.AuthorizationSchemes.Bearer, token);
        }
    }
}
