/*
 * Asks for remote deposit history over a number of days, optionally naming members.
 */
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class HistoryRequest : ClientRequest
    {
        public int Days { get; set; }

        public IList<Member> Members { get; set; }

        public HistoryRequest()
        {
        }

        /// <summary>
        /// When omitted, days defaults to 60 and members defaults to null.
        /// </summary>
        public HistoryRequest(ClientHeader header, int days = 60, IList<Member> members = null) : base(header)
        {
            Days = days;
            Members = members;
        }
    }
}
