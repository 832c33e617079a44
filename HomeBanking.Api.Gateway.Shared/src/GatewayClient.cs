/*
 * Sends each gateway call as a POST through one shared HttpClient whose default headers carry
 * Accept JSON, the client id, the bearer token and, after AddSession, session and device ids.
 * Whenever no token is held, the core private GetResponseAsync fetches one with Basic credentials
 * before sending. It retries once on 401 before login, raises the session events after login, and
 * returns synthetic responses instead of throwing. Public methods wrap its result as parsed JSON,
 * a buffered stream, or files unpacked from a zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HomeBanking.Api.Models;
using HomeBanking.Api.Models.Shared;
using Newtonsoft.Json;

using static HomeBanking.Api.Gateway.Shared.Endpoints;

namespace HomeBanking.Api.Gateway.Shared
{
    public class GatewayClient : IGatewayClient
    {
        #region Private Fields
        private readonly MediaTypeWithQualityHeaderValue _acceptJson = new MediaTypeWithQualityHeaderValue("application/json");
        /// <summary>
        /// Per async flow, so the flag GetStreamResponseAsync sets reaches the core send it calls
        /// but not calls running in other flows.
        /// </summary>
        private readonly AsyncLocal<bool> _omitAcceptJson = new AsyncLocal<bool>();
        private HttpClient _client;
        private string _apiClientId;
        private string _apiKey;
        private string _scope;
        /// <summary>
        /// Null until the first token fetch and again after RemoveSessionAndToken; the core send
        /// fetches a token whenever it is null.
        /// </summary>
        private Token _token;
        /// <summary>
        /// While false, a 401 triggers one token retry; while true, 401 and 403 raise
        /// SessionExpired and 2xx raises SessionRefreshed.
        /// </summary>
        private bool _isLoggedIn;
        #endregion

        #region Public Properties
        public string BaseUri { get; } = DefaultBaseUri;
        public string TokenBaseUri { get; } = DefaultTokenBaseUri;
        public bool IsLoggedIn => _isLoggedIn;
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Sets Accept JSON and the client id header once for every request; nothing is sent until
        /// the first call fetches the token.
        /// </summary>
        public GatewayClient(int clientId, string clientApiId, string apiKey, string scope)
        {
            _client = new HttpClient();
            _client.DefaultRequestHeaders.Clear();
            _client.DefaultRequestHeaders.Accept.Add(_acceptJson);
            _client.DefaultRequestHeaders.Add("X-HomeBanking-ClientId", clientId.ToString());
            _apiClientId = clientApiId;
            _apiKey = apiKey;
            _scope = scope;
            _token = null;
            _isLoggedIn = false;
        }

        /// <summary>
        /// Each flag picks its test address independently, so API and token calls can target
        /// different environments.
        /// </summary>
        public GatewayClient(int clientId, string clientApiId, string apiKey, string scope, bool useTestBaseUri, bool useTestTokenBaseUri) : this(clientId, clientApiId, apiKey, scope)
        {
            if (useTestBaseUri)
            {
                BaseUri = TestBaseUri;
            }

            if (useTestTokenBaseUri)
            {
                TokenBaseUri = TestTokenBaseUri;
            }
        }

        public GatewayClient(int clientId, string clientApiId, string apiKey, string scope, string baseUri) : this(clientId, clientApiId, apiKey, scope)
        {
            // Trimmed because paths are appended by plain concatenation: a base ending "v1/" plus
            // uri "/x" would give "v1//x". A null baseUri throws here.
            BaseUri = baseUri.TrimEnd('/');
        }

        public GatewayClient(int clientId, string clientApiId, string apiKey, string scope, string baseUri, string tokenBaseUri) : this(clientId, clientApiId, apiKey, scope, baseUri)
        {
            TokenBaseUri = tokenBaseUri.TrimEnd('/');
        }

        /// <summary>
        /// Dropping token and session makes the next call fetch a token with the new key; Remove
        /// precedes Add because Add would append a second client id value.
        /// </summary>
        public void ChangeCredentials(int clientId, string clientApiId, string apiKey, string scope)
        {
            RemoveSessionAndToken();
            _client.DefaultRequestHeaders.Remove("X-HomeBanking-ClientId");
            _client.DefaultRequestHeaders.Add("X-HomeBanking-ClientId", clientId.ToString());
            _apiClientId = clientApiId;
            _apiKey = apiKey;
            _scope = scope;
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Raised inline by the core send; an exception from a handler is caught there and the
        /// caller gets a 408 instead.
        /// </summary>
        public event EventHandler<HttpEventArgs> SessionExpired;
        public event EventHandler<EventArgs> SessionRefreshed;
        #endregion

        #region Public Methods
        /// <summary>
        /// Calling this again without RemoveSessionAndToken adds second values to both headers
        /// instead of replacing them.
        /// </summary>
        public void AddSession(string sessionId, string deviceId)
        {
            _client.DefaultRequestHeaders.Add("X-HomeBanking-SessionId", sessionId);
            _client.DefaultRequestHeaders.Add("X-HomeBanking-DeviceId", deviceId);
            _isLoggedIn = true;
        }

        /// <summary>
        /// The old bearer header stays on the client until the next token fetch overwrites it.
        /// </summary>
        public void RemoveSessionAndToken()
        {
            _token = null;
            _isLoggedIn = false;
            _client.DefaultRequestHeaders.Remove("X-HomeBanking-SessionId");
            _client.DefaultRequestHeaders.Remove("X-HomeBanking-DeviceId");
        }

        /// <summary>
        /// Deserializes the body whatever the status, so error bodies are parsed too; a non-JSON
        /// body, such as an HTML page with a 404, comes back as 500 "JsonParseError" with no
        /// response.
        /// </summary>
        public async Task<ApiResponse<TResponse>> GetResponseAsync<TResponse>(string uri, IRequest request) where TResponse : IResponse
        {
            using (var response = await GetResponseAsync(uri, request))
            {
                try
                {
                    TResponse responseClone = (response.Content == null) ? default(TResponse) : JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync());
                    return new ApiResponse<TResponse>(response.StatusCode, response.ReasonPhrase, BaseUri + uri, responseClone);
                }
                catch (Exception)
                {
                    return new ApiResponse<TResponse>(HttpStatusCode.InternalServerError, "JsonParseError", BaseUri + uri, default(TResponse));
                }
            }
        }

        /// <summary>
        /// Same mapping as the JSON overload; only the request goes out as multipart form data.
        /// </summary>
        public async Task<ApiResponse<TResponse>> GetResponseAsync<TResponse>(string uri, IRequest request, IDictionary<string, byte[]> files) where TResponse : IResponse
        {
            using (var response = await GetResponseAsync(uri, request, files))
            {
                try
                {
                    TResponse responseClone = (response.Content == null) ? default(TResponse) : JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync());
                    return new ApiResponse<TResponse>(response.StatusCode, response.ReasonPhrase, BaseUri + uri, responseClone);
                }
                catch (Exception)
                {
                    return new ApiResponse<TResponse>(HttpStatusCode.InternalServerError, "JsonParseError", BaseUri + uri, default(TResponse));
                }
            }
        }

        /// <summary>
        /// Accept JSON is replaced by any type for this call only, so that the server may return
        /// binary content; other requests on this client keep it.
        /// </summary>
        public async Task<ApiStreamResponse> GetStreamResponseAsync(string uri, IRequest request)
        {
            _omitAcceptJson.Value = true;
            using (var response = await GetResponseAsync(uri, request))
            {
                // Cleared right after the send, before the body is read, so a failed send still
                // clears it.
                _omitAcceptJson.Value = false;
                MemoryStream outputStream = null;
                string message = null;
                // Only a 2xx with content yields a stream; other statuses yield the body text as
                // ResponseMessage, blank text becoming null.
                if ((response.Content != null) && response.IsSuccessStatusCode)
                {
                    // Buffered and rewound because the response and its content stream are
                    // disposed when the using block ends.
                    outputStream = new MemoryStream();
                    await (await response.Content.ReadAsStreamAsync()).CopyToAsync(outputStream);
                    outputStream.Position = 0;
                }
                else if (response.Content != null)
                {
                    message = await response.Content.ReadAsStringAsync();
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        message = null;
                    }
                }

                return new ApiStreamResponse(response.StatusCode, response.ReasonPhrase, BaseUri + uri, outputStream, message);
            }
        }

        public async Task<ApiResponse<TResponse>> GetFilesResponseAsync<TResponse>(string uri, IRequest request) where TResponse : IFilesResponse, new()
        {
            ApiResponse<TResponse> response;
            var zipStreamResponse = await GetStreamResponseAsync(uri, request);
            if ((zipStreamResponse.ResponseStream == null) || !zipStreamResponse.IsSuccessStatusCode)
            {
                return new ApiResponse<TResponse>(zipStreamResponse.StatusCode, zipStreamResponse.ReasonPhrase, zipStreamResponse.RequestUri, default(TResponse));
            }

            TResponse filesResponse;
            using (var zipStreamResponseStreamClone = zipStreamResponse.ResponseStream)
            {
                filesResponse = new TResponse();
                using (var zipStreamResponseArchive = new ZipArchive(zipStreamResponseStreamClone, ZipArchiveMode.Read))
                {
                    if (zipStreamResponseArchive.Entries.Count < 1)
                    {
                        // 204 is still a 2xx, so an empty archive counts as success with an empty,
                        // non-null response.
                        return new ApiResponse<TResponse>(HttpStatusCode.NoContent, ReasonPhrases.NoFilesInZip, BaseUri + uri, filesResponse);
                    }

                    foreach (var entry in zipStreamResponseArchive.Entries)
                    {
                        string entryName;
                        // Name excludes the directory part, so a folder entry has a blank name and
                        // fails the call.
                        if (string.IsNullOrWhiteSpace(entryName = entry.Name))
                        {
                            return new ApiResponse<TResponse>(HttpStatusCode.InternalServerError, ReasonPhrases.ZipEntryNameUnexpected, BaseUri + uri, filesResponse);
                        }

                        // Only names ending in lowercase ".pdf" with a character before it pass:
                        // "a.pdf" does, ".pdf" and "a.PDF" don't. A failing entry returns 500 with
                        // the files copied so far.
                        if ((entryName.Length < 5) || (string.CompareOrdinal(entryName, entryName.Length - 4, ".pdf", 0, 4) != 0))
                        {
                            return new ApiResponse<TResponse>(HttpStatusCode.InternalServerError, ReasonPhrases.ZipEntryContentUnexpected, BaseUri + uri, filesResponse);
                        }

                        using (var entryStream = entry.Open())
                        {
                            // The indexer must hand back the same stream here and on the next
                            // line, or the rewind misses the copy.
                            entryStream.CopyTo(filesResponse.Files[entryName]);
                        }

                        filesResponse.Files[entryName].Position = 0;
                    }
                }

                // Leaving the using disposes the downloaded zip stream; the copied entry streams
                // aren't disposed here.
                response = new ApiResponse<TResponse>(zipStreamResponse.StatusCode, zipStreamResponse.ReasonPhrase, zipStreamResponse.RequestUri, filesResponse);
            }

            return response;
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// _client is nulled after disposal, so a second Dispose does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_client != null)
                {
                    _client.Dispose();
                    _client = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// On a 2xx, installs the access token as the default bearer header for later requests.
        /// Otherwise throws GatewayHttpException: the server's status and reason for a non-2xx, or
        /// 500 "JsonParseError" when the body doesn't parse or an empty body yields a null token.
        /// </summary>
        private async Task GetTokenAsync()
        {
            using (var response = await GetTokenResponseAsync())
            {
                string responseContent = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        _token = JsonConvert.DeserializeObject<Token>(responseContent);
                        _client.DefaultRequestHeaders.Authorization = Authorization.GetOAuth(_token.AccessToken);
                        return;
                    }
                    catch (Exception e)
                    {
                        throw new GatewayHttpException(string.Format("Server did not respond as expected.", new object[] { }), e, HttpStatusCode.InternalServerError, "JsonParseError");
                    }
                }
                else
                {
                    // "D" prints the number, as in "Server responded with 401 Unauthorized.".
                    throw new GatewayHttpException(string.Format("Server responded with {0} {1}.", response.StatusCode.ToString("D"), response.ReasonPhrase), response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Replaces the default Authorization header with Basic credentials from the API client id
        /// and key, then posts grant type and scope as a URL-encoded form.
        /// </summary>
        private async Task<HttpResponseMessage> GetTokenResponseAsync()
        {
            var tokenParameters = new List<KeyValuePair<string, string>>()
            {
                WellKnownData.AccessTokenRequest.GrantType,
                new KeyValuePair<string, string>(WellKnownData.AccessTokenRequest.Scope, _scope)
            };
            _client.DefaultRequestHeaders.Authorization = Authorization.GetBasicAuth(_apiClientId, _apiKey);
            using (var form = new FormUrlEncodedContent(tokenParameters))
            {
                return await _client.PostAsync(TokenBaseUri + IdentityServer.TokenUri, form);
            }
        }

        /// <summary>
        /// getNewTokenIfUnauthorized is false on the retry, so a call retries for a token at most
        /// once.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponseAsync(string uri, HttpContent content, bool getNewTokenIfUnauthorized = true)
        {
            // Token failures become responses: a GatewayHttpException keeps its status and reason,
            // anything else becomes a bare 408.
            if (_token == null)
            {
                try
                {
                    await GetTokenAsync();
                }
                catch (GatewayHttpException e)
                {
                    return new HttpResponseMessage(e.StatusCode)
                    {
                        ReasonPhrase = e.ReasonPhrase
                    };
                }
                catch (Exception)
                {
                    return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                }
            }

            using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, BaseUri + uri))
            {
                // A fresh GUID per attempt, checked below against the id the server echoes.
                string requestId = Guid.NewGuid().ToString();
                requestMessage.Headers.Add("X-HomeBanking-RequestId", requestId);
                if (_omitAcceptJson.Value)
                {
                    requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                }
                requestMessage.Content = content;
                try
                {
                    var response = await _client.SendAsync(requestMessage);
                    // Before login a 401 means a stale token: it is dropped and the call repeated
                    // once with a new one.
                    if (((response.StatusCode == HttpStatusCode.Unauthorized) && !_isLoggedIn) && getNewTokenIfUnauthorized)
                    {
                        RemoveSessionAndToken();
                        return await GetResponseAsync(uri, content, false);
                    }

                    if (_isLoggedIn && ((response.StatusCode == HttpStatusCode.Forbidden) || (response.StatusCode == HttpStatusCode.Unauthorized)))
                    {
                        SessionExpired?.Invoke(this, new HttpEventArgs(response.StatusCode, response.ReasonPhrase));
                    }
                    else if (_isLoggedIn && response.IsSuccessStatusCode)
                    {
                        SessionRefreshed?.Invoke(this, EventArgs.Empty);
                    }

                    IEnumerable<string> headerValues;
                    // A differing echoed id replaces the server's response with a bare 500; a
                    // missing header passes, and only the first value is compared.
                    if (response.Headers.TryGetValues("X-HomeBanking-RequestId", out headerValues) && (headerValues.FirstOrDefault() != requestId))
                    {
                        return new HttpResponseMessage(HttpStatusCode.InternalServerError);
                    }

                    return response;
                }
                catch (Exception)
                {
                    return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                }
            }
        }

        /// <summary>
        /// A null request becomes the JSON literal null.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponseAsync(string uri, IRequest request)
        {
            var requestContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            var response = await GetResponseAsync(uri, requestContent);
            return response;
        }

        /// <summary>
        /// The JSON request goes in part "BaseRequest", then one octet-stream part per file, named
        /// by its key without extension: "scan.pdf" becomes part "scan". Keys differing only in
        /// extension share a part name.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponseAsync(string uri, IRequest request, IDictionary<string, byte[]> files)
        {
            var attachments = new MultipartFormDataContent();
            attachments.Add(new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"), "BaseRequest");
            string tag;
            ByteArrayContent fileContent;
            foreach (var kvp in files)
            {
                tag = Path.GetFileNameWithoutExtension(kvp.Key);
                fileContent = new ByteArrayContent(kvp.Value);
                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = tag,
                    FileName = kvp.Key
                };
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                attachments.Add(fileContent);
            }

            var response = await GetResponseAsync(uri, attachments);
            return response;
        }
        #endregion
    }
}
