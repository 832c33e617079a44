using System.Collections.Generic;
using System.Linq;
using HomeBanking.Api.Models.Shared;
using Newtonsoft.Json;

namespace HomeBanking.Api.Models.Client.Inquiry
{
    /// <summary>
    /// Response for accounts
    /// </summary>
    public class AccountsResponse : ClientResponse
    {
        /// <summary>
        /// Members with accounts that applied to the request
        /// </summary>
        public IList<Member> Members { get; set; }
        /// <summary>
        /// Number of accounts in the response
        /// </summary>
        [JsonIgnore]
        public int AccountCount => Members.Sum(member => member.Accounts.Count);

        /// <summary>
        /// Parameterless constructor for deserialization; Members stays null.
        /// </summary>
        public AccountsResponse()
        {
        }

        /// <summary>
        /// Members is stored as given, so AccountCount throws if it is null or any member's
        /// Accounts is null.
        /// </summary>
        public AccountsResponse(Header header, IList<Member> members) : base(header)
        {
            Members = members;
        }
    }
}
