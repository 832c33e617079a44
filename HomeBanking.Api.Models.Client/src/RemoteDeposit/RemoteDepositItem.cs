/*
 * Describes one remote deposit: its id, creation time, amount, account type, status and review
 * comments, optional front and back image streams, and an optional account.
 */
using HomeBanking.Api.Models.Shared;
using System;
using System.IO;

namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class RemoteDepositItem
    {
        public string ItemId { get; set; }

        public DateTime Created { get; set; }

        public decimal Amount { get; set; }

        public AccountType AccountType { get; set; }

        public RemoteDepositItemStatus Status { get; set; }

        public string ReviewComments { get; set; }

        public Stream FrontImage { get; set; }

        public Stream BackImage { get; set; }

        public Account Account { get; set; }

        public RemoteDepositItem()
        {
        }

        /// <summary>
        /// This constructor never sets FrontImage or BackImage, so both stay null until assigned
        /// separately. reviewComments and account default to null.
        /// </summary>
        public RemoteDepositItem(string itemId, DateTime created, decimal amount, AccountType accountType, RemoteDepositItemStatus status, string reviewComments = null, Account account = null)
        {
            ItemId = itemId;
            Created = created;
            Amount = amount;
            AccountType = accountType;
            Status = status;
            ReviewComments = reviewComments;
            Account = account;
        }
    }
}
