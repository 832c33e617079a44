/*
 * Submits a remote deposit of an amount to an account, with an optional phone number and an
 * optional nullable user id.
 */
namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class SubmitDepositRequest : ClientRequest
    {
        public decimal Amount { get; set; }

        public Account Account { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
		/// Can be stripped off
		/// </summary>
        public long? UserId { get; set; }

        public SubmitDepositRequest()
        {
        }

        /// <summary>
        /// phoneNumber and userId default to null, so a caller may supply only the amount and the
        /// account.
        /// </summary>
        public SubmitDepositRequest(ClientHeader header, decimal amount, Account account, string phoneNumber = null, long? userId = null) : base(header)
        {
            Amount = amount;
            Account = account;
            PhoneNumber = phoneNumber;
            UserId = userId;
        }
    }
}
