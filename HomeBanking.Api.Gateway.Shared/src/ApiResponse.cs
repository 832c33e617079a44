/*
 * Records the status, reason phrase and full request URI of a gateway call; IsSuccessStatusCode
 * covers 200 through 299, so 204 counts as success and 304 doesn't.
 */
using System.Net;

namespace HomeBanking.Api.Gateway.Shared
{
    public class ApiResponse
    {
        public HttpStatusCode StatusCode { get; }

        public bool IsSuccessStatusCode => ((int)StatusCode >= 200) && ((int)StatusCode <= 299);

        public string ReasonPhrase { get; }

        public string RequestUri { get; }

        public ApiResponse(HttpStatusCode statusCode, string reasonPhrase, string requestUri)
        {
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
            RequestUri = requestUri;
        }
    }
}
