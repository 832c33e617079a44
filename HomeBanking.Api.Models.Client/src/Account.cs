/*
 * Holds one account as the client sees it: identifiers, display names, balance figures, access
 * level and loan details, plus one computed label that combines the name with the balance.
 */
using HomeBanking.Api.Models.Shared;
using Newtonsoft.Json;
using System;

namespace HomeBanking.Api.Models.Client
{
    public class Account
    {
        public string HashValue { get; set; }

        public string Number { get; set; }

        public string DisplayNumber { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// NameWithBalance is not serialized and is rebuilt on each read. For TransferInOnly access
        /// it is just Name. Otherwise it is Name plus AvailableBalance in the current culture's
        /// currency format, so "Checking" with 12.5 gives "Checking $12.50" under en-US.
        /// </summary>
        [JsonIgnore]
        public string NameWithBalance => AccessLevel == AccessLevel.TransferInOnly ? Name : string.Format("{0} {1:C}", Name, AvailableBalance);

        public AccountType Type { get; set; }

        public AccessLevel AccessLevel { get; set; }

        /// <summary>
        /// Positive for assets, negative for liabilities
        /// </summary>
        public decimal AvailableBalance { get; set; }

        /// <summary>
        /// Positive for assets, negative for liabilities
        /// </summary>
        public decimal CurrentBalance { get; set; }

        public string RecordNumber { get; set; }

        public string MemberRecordNumber { get; set; }

        public string ControlAccount { get; set; }

        public decimal CreditLimit { get; set; }

        public string DraftPrefix { get; set; }

        public decimal LoanPaymentAmount { get; set; }

        public DateTime LoanNextPaymentDate { get; set; }

        public bool LoanHasEscrow { get; set; }

        public bool LoanHasPmi { get; set; }
    }
}
