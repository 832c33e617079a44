/*
 * Default and test base addresses for API calls and for token requests; GatewayClient picks one of
 * each and appends the token path to the token address.
 */
namespace HomeBanking.Api.Gateway.Shared
{
    internal static class Endpoints
    {
        internal const string DefaultBaseUri = "https://api.gateway-provider.example/api/v1";

        internal const string TestBaseUri = "https://api.gateway-provider.example/test/api/v1";

        internal const string DefaultTokenBaseUri = "https://id.gateway-provider.example";

        internal const string TestTokenBaseUri = "https://id.gateway-provider.example/test";

        internal static class IdentityServer
        {
            internal const string TokenUri = "/connect/token";
        }
    }
}
