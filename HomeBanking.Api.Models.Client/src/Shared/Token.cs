using Newtonsoft.Json;

namespace HomeBanking.Api.Models.Shared
{
    /// <summary>
    /// The token service's answer to a client-credentials request.
    /// </summary>
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
