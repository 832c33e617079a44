using HomeBanking.Api.Models.Shared;
namespace HomeBanking.Api.Models.Client.Forgot
{
    /// <summary>
    /// Request for forgotten username
    /// </summary>
    public class ForgotUsernameRequest : ClientRequest
    {
        /// <summary>
        /// Primary account number
        /// </summary>
        public string AccountNumber { get; set; }
        /// <summary>
        /// Last Name
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// Last 4 of SSN
        /// </summary>
        public int Last4Ssn { get; set; }
        
        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public ForgotUsernameRequest()
        {
        }

        /// <summary>
        /// Last4Ssn is an int, so leading zeros are not kept; for example 0123 is held as 123.
        /// </summary>
        public ForgotUsernameRequest(ClientHeader header, string accountNumber, string lastName, int last4Ssn) : base(header)
        {
            AccountNumber = accountNumber;
            LastName = lastName;
            Last4Ssn = last4Ssn;
        }
    }
}
