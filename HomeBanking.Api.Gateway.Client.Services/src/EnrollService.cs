/*
 * Sends enrollment requests to the gateway; a successful enrollment also stores the returned
 * session on the shared Client, so later calls run under the new user.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Enroll;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class EnrollService : BaseService, IEnrollService
    {
        public EnrollService(IGatewayClient client) : base(client)
        {
        }

        public async Task<ApiResponse<CheckUsernameResponse>> CheckUsernameAsync(CheckUsernameRequest request)
        {
            return await Client.GetResponseAsync<CheckUsernameResponse>(Endpoints.EnrollEndpoints.CheckUsername, request);
        }

        /// <summary>
        /// Works like LoginService.LoginAsync: the session is cleared first and added back only
        /// when the status is a success and IsLoggedIn is true.
        /// </summary>
        public async Task<ApiResponse<EnrollResponse>> EnrollAsync(EnrollRequest request)
        {
            // Clear out any existing session values
            Client.RemoveSessionAndToken();

            // Make the enroll API call
            var response = await Client.GetResponseAsync<EnrollResponse>(Endpoints.EnrollEndpoints.Enroll, request);

            // Check, was the API call successful?
            if (response.IsSuccessStatusCode && response.Response.IsLoggedIn)
            {
                // The device id comes from the gateway's response rather than from the request.
                Client.AddSession(response.Response.Session.SessionId, response.Response.DeviceId);
            }

            // Return the response
            return response;
        }
    }
}
