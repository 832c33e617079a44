/*
 * Returns deposit items for a number of days. The three-argument constructor sets both values; the
 * parameterless one leaves Items null.
 */
using HomeBanking.Api.Models.Shared;
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class HistoryResponse : ClientResponse
    {
        public int Days { get; set; }

        public IList<RemoteDepositItem> Items { get; set; }

        public HistoryResponse()
        {
        }

        public HistoryResponse(Header header, int days, IList<RemoteDepositItem> items) : base(header)
        {
            Days = days;
            Items = items;
        }
    }
}
