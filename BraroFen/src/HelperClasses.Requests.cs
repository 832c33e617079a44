using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace BraroFen
{
    partial class HelperClasses
    {
        /// <summary>
        /// POSTs the body as JSON (none when null) with the MConnect header of the given
        /// registration. Null on success, with DefaultResponseMessage set from the reply; otherwise
        /// the server's error, or an empty one when offline or on failure.
        /// </summary>
        private static async Task<ErrorResponse> PostRequestAsync(string url, object body, RegistrationDet registration)
        {
            var mConnectHeader = new MConnectHeaderInfo(api_key, DependencyService.Get<INative>().GetAuthorConn(), registration);

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = body == null ? null : new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                    return new ErrorResponse();

                HttpResponseMessage response = await client.SendAsync(request);
                string receivedContent = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                    return ConnectErrMsgCheck(JsonConvert.DeserializeObject<ErrorResponse>(receivedContent));

                DefaultResponseMessage = receivedContent != "" ? JsonConvert.DeserializeObject<DefaultResponse>(receivedContent).ResponseMessage : null;
                return null;
            }
            catch (Exception)
            {
                return new ErrorResponse();
            }
        }

        private static Task<ErrorResponse> SendPasswordChangeRequestAsync(string url, RegistrationDet registration, ChangePasswordInfo changePassword) =>
            PostRequestAsync(url, changePassword, registration);

        private static Task<ErrorResponse> ConfirmRequestAsync(string url) => PostRequestAsync(url, null, loggedInUserDetails);

        private static Task<ErrorResponse> ConfirmTopUpRequestAsync(string url) => PostRequestAsync(url, null, loggedInUserDetails);

        private static Task<ErrorResponse> SendLoanRequestAsync(string url, LoanRequestSubmission loanRequestSubmission) =>
            PostRequestAsync(url, loanRequestSubmission, loggedInUserDetails);

        private static Task<ErrorResponse> SendLetterRequestAsync(string url, LetterSubmission letterSubmission) =>
            PostRequestAsync(url, letterSubmission, loggedInUserDetails);

        private static Task<ErrorResponse> SendCheqReqAsync(string url, ChequeSubmission chequeSubmission) =>
            PostRequestAsync(url, chequeSubmission, loggedInUserDetails);
    }
}
