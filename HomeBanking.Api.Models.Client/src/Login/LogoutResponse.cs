using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Response when logging out
    /// </summary>
    public class LogoutResponse : ClientResponse
    {
        /// <summary>
        /// If the logout was successful
        /// </summary>
        public bool IsSuccessful { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public LogoutResponse()
        {
            
        }

        /// <summary>
        /// IsSuccessful stays false unless set.
        /// </summary>
        public LogoutResponse(Header header)
            : base(header)
        {
        }

        /// <summary>
        /// Passes the message to the base response; IsSuccessful still stays false.
        /// </summary>
        public LogoutResponse(Header header, string responseMessage) : base(header, responseMessage)
        {
        }
    }
}
