/*
 * Returns the remote deposit user status. When the full constructor is used, it also returns the
 * member list and two deposit messages.
 */
using HomeBanking.Api.Models.Shared;
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class AddUserResponse : ClientResponse
    {
        public RemoteDepositUserStatus Status { get; set; }

        public IList<Member> Members { get; set; }

        public string DepositAlertMessage { get; set; }

        public string DepositSubmitMessage { get; set; }

        public AddUserResponse()
        {
        }

        public AddUserResponse(Header header, RemoteDepositUserStatus status) : base(header)
        {
            Status = status;
        }

        /// <summary>
        /// Chains to the status-only constructor first. That shorter form leaves Members and both
        /// messages null, so callers cannot assume a list is present.
        /// </summary>
        public AddUserResponse(Header header, RemoteDepositUserStatus status, IList<Member> members, string depositAlertMessage, string depositSubmitMessage) : this(header, status)
        {
            Members = members;
            DepositAlertMessage = depositAlertMessage;
            DepositSubmitMessage = depositSubmitMessage;
        }
    }
}
