/*
 * Adds the deserialized body; GatewayClient passes default(T) when the body is missing or fails to
 * parse, and HasResponse is false whenever Response is null.
 */
using System.Net;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Gateway.Shared
{
    public class ApiResponse<T> : ApiResponse where T : IResponse
    {
        public T Response { get; }

        public bool HasResponse => Response != null;

        public ApiResponse(HttpStatusCode statusCode, string reasonPhrase, string requestUri, T response) : base(statusCode, reasonPhrase, requestUri)
        {
            Response = response;
        }
    }
}
