/*
 * An HttpRequestException that also carries an HTTP status and reason phrase; GatewayClient throws
 * it while fetching a token and turns it back into a response with those values. Every constructor
 * chains to the four-argument one, and overloads without a status default to 400 BadRequest with a
 * null reason.
 */
using System;
using System.Net;
using System.Net.Http;

namespace HomeBanking.Api.Gateway.Shared
{
    public class GatewayHttpException : HttpRequestException
    {
        public HttpStatusCode StatusCode { get; private set; }

        public string ReasonPhrase { get; }

        public GatewayHttpException() : this(null, null, HttpStatusCode.BadRequest, null)
        {
        }

        public GatewayHttpException(string message) : this(message, null, HttpStatusCode.BadRequest, null)
        {
        }

        public GatewayHttpException(string message, Exception inner) : this(message, inner, HttpStatusCode.BadRequest, null)
        {
        }

        public GatewayHttpException(HttpStatusCode statusCode, string reasonPhrase) : this(null, null, statusCode, reasonPhrase)
        {
        }

        public GatewayHttpException(string message, HttpStatusCode statusCode, string reasonPhrase) : this(message, null, statusCode, reasonPhrase)
        {
        }

        public GatewayHttpException(string message, Exception inner, HttpStatusCode statusCode, string reasonPhrase) : base(message, inner)
        {
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
        }
    }
}
