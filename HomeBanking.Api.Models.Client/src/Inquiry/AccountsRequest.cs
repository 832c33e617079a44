using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Inquiry
{
    /// <summary>
    /// Request for accounts
    /// </summary>
    public class AccountsRequest : ClientRequest
    {
        /// <summary>
        /// Minimum access level to filter account (only get accounts that meet this requirement)
        /// </summary>
        public AccessLevel MinimumAccessLevel { get; set; }
        /// <summary>
        /// Account types to filter accounts (only get accounts that meet this requirement)
        /// </summary>
        public AccountType AccountTypes { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization; here the filters keep their enum defaults
        /// instead of the constructor defaults.
        /// </summary>
        public AccountsRequest()
        {
            
        }

        /// <summary>
        /// Defaults ask for every account the user can at least view; the type mask is the value 63
        /// as written.
        /// </summary>
        public AccountsRequest(ClientHeader header, AccessLevel minimumAccessLevel = AccessLevel.ViewOnly, AccountType accountTypes = (AccountType)63) : base(header)
        {
            MinimumAccessLevel = minimumAccessLevel;
            AccountTypes = accountTypes;
        }
    }
}
