/*
 * Reports whether a deposit submission succeeded.
 */
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class SubmitDepositResponse : ClientResponse
    {
        public bool WasSuccessful { get; set; }

        public SubmitDepositResponse()
        {
        }

        public SubmitDepositResponse(Header header) : base(header)
        {
        }

        /// <summary>
        /// Chains to the header constructor, then sets WasSuccessful, which otherwise stays false.
        /// </summary>
        public SubmitDepositResponse(Header header, bool wasSuccessful) : this(header)
        {
            WasSuccessful = wasSuccessful;
        }
    }
}
