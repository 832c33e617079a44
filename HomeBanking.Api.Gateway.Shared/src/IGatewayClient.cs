/*
 * Declares what services call through BaseService.Client: credential and session control, the two
 * session events, and four request shapes returning a typed JSON body, a typed body for a
 * multipart upload, a raw stream, or files unpacked into a typed response. It extends IDisposable,
 * so callers end its use with Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Gateway.Shared
{
    public interface IGatewayClient : IDisposable
    {
        bool IsLoggedIn { get; }

        void ChangeCredentials(int clientId, string clientApiId, string apiKey, string scope);

        event EventHandler<HttpEventArgs> SessionExpired;

        event EventHandler<EventArgs> SessionRefreshed;

        void AddSession(string sessionId, string deviceId);

        void RemoveSessionAndToken();

        Task<ApiResponse<TResponse>> GetResponseAsync<TResponse>(string uri, IRequest request) where TResponse : IResponse;

        Task<ApiResponse<TResponse>> GetResponseAsync<TResponse>(string uri, IRequest request, IDictionary<string, byte[]> files) where TResponse : IResponse;

        Task<ApiStreamResponse> GetStreamResponseAsync(string uri, IRequest request);

        Task<ApiResponse<TResponse>> GetFilesResponseAsync<TResponse>(string uri, IRequest request) where TResponse : IFilesResponse, new();
    }
}
