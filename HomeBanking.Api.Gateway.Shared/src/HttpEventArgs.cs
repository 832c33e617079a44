/*
 * Carries the status and reason of the response behind a session event; GatewayClient passes one
 * with SessionExpired.
 */
using System;
using System.Net;

namespace HomeBanking.Api.Gateway.Shared
{
    public sealed class HttpEventArgs : EventArgs
    {
        #region Private Fields
        private HttpStatusCode _statusCode;
        private string _reasonPhrase;
        #endregion

        #region Public Properties
        public HttpStatusCode StatusCode => _statusCode;
        /// <summary>
        /// After the parameterless constructor StatusCode is 0 and ReasonPhrase null, so this is
        /// false.
        /// </summary>
        public bool IsSuccessStatusCode => ((int)StatusCode >= 200) && ((int)StatusCode <= 299);
        public string ReasonPhrase => _reasonPhrase;
        #endregion

        #region Constructor
        public HttpEventArgs()
        {
        }

        public HttpEventArgs(HttpStatusCode statusCode, string reasonPhrase)
        {
            _statusCode = statusCode;
            _reasonPhrase = reasonPhrase;
        }
        #endregion
    }
}
