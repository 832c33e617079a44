namespace MobileBanking
{
    /// <summary>
    /// The gateway client's credentials: client id, API client id, API secret and scope.
    /// </summary>
    public static class HttpServices
    {
        public const int ProjectID = 20053;
        public const string QueueName = WellKnownData.ApiClient + "20053";
        public const string PrivateKey = "YOUR_API_SECRET";
        public const string ClientCode = "HomeBanking.Api.Public";
    }
}
