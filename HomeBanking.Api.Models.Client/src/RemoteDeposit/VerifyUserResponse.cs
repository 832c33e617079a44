/*
 * Extends the accounts response with remote deposit verification details: whether a connection was
 * made, user status, limit, disclosure text and deposit messages. Each constructor fixes the
 * status for the caller.
 */
using HomeBanking.Api.Models.Client.Inquiry;
using HomeBanking.Api.Models.Shared;
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class VerifyUserResponse : AccountsResponse
    {
        public bool CouldConnect { get; set; }

        public RemoteDepositUserStatus Status { get; set; }

        public decimal LimitAmount { get; set; }

        public string DisclosureContent { get; set; }

        public string DepositAlertMessage { get; set; }

        public string DepositSubmitMessage { get; set; }

        public VerifyUserResponse()
        {
        }

        /// <summary>
        /// Passes null as the second base argument, then sets Status and CouldConnect from the
        /// arguments.
        /// </summary>
        public VerifyUserResponse(Header header, bool couldConnect, RemoteDepositUserStatus status) : base(header, null)
        {
            Status = status;
            CouldConnect = couldConnect;
        }

        /// <summary>
        /// Chains with status fixed to Inactive, then stores disclosureContent.
        /// </summary>
        public VerifyUserResponse(Header header, bool couldConnect, string disclosureContent) : this(header, couldConnect, RemoteDepositUserStatus.Inactive)
        {
            DisclosureContent = disclosureContent;
        }

        /// <summary>
        /// Members go to the base, status is fixed to Active and both deposit messages are set. No
        /// constructor sets LimitAmount, so it must be assigned separately.
        /// </summary>
        public VerifyUserResponse(Header header, bool couldConnect, IList<Member> members, string depositAlertMessage, string depositSubmitMessage) : base(header, members)
        {
            Status = RemoteDepositUserStatus.Active;
            CouldConnect = couldConnect;
            DepositAlertMessage = depositAlertMessage;
            DepositSubmitMessage = depositSubmitMessage;
        }
    }
}
