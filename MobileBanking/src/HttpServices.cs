using System;

namespace MobileBanking
{
    /// <summary>
    /// The gateway client's credentials: client id, API client id, API secret and scope; and the
    /// gateway's API and token addresses. The API secret and the addresses are read at each start from
    /// HOMEBANKING_CLIENT_KEY, HOMEBANKING_API_URI and HOMEBANKING_TOKEN_URI when set.
    /// </summary>
    public static class HttpServices
    {
        public const int ProjectID = 20053;
        public const string QueueName = WellKnownData.ApiClient + "20053";
        public static string PrivateKey => Environment.GetEnvironmentVariable("HOMEBANKING_CLIENT_KEY") ?? "YOUR_API_SECRET";
        public const string ClientCode = "HomeBanking.Api.Public";
        public static string ApiUri => Environment.GetEnvironmentVariable("HOMEBANKING_API_URI") ?? "https://api.gateway-provider.example/api/v1";
        public static string TokenUri => Environment.GetEnvironmentVariable("HOMEBANKING_TOKEN_URI") ?? "https://id.gateway-provider.example";
    }
}
