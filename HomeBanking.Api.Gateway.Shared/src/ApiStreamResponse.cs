/*
 * Result of a binary call: GatewayClient sets ResponseStream, rewound to its start, only for a 2xx
 * with content, and otherwise ResponseMessage from the error body, null when blank.
 */
using System.IO;
using System.Net;

namespace HomeBanking.Api.Gateway.Shared
{
    public class ApiStreamResponse : ApiResponse
    {
        public MemoryStream ResponseStream { get; }

        public bool HasResponseStream => ResponseStream != null;

        public string ResponseMessage { get; }

        public ApiStreamResponse(HttpStatusCode statusCode, string reasonPhrase, string requestUri, MemoryStream responseStream, string responseMessage) : base(statusCode, reasonPhrase, requestUri)
        {
            ResponseStream = responseStream;
            ResponseMessage = responseMessage;
        }
    }
}
