/*
 * Flags for which banking features a user may use. It also holds the remote deposit method, its
 * URL scheme, and whether a phone number is required for it. Each flag defaults to false.
 */
namespace HomeBanking.Api.Models.Client.User
{
    public class UserPermissions
    {
        public bool HasAccounts { get; set; }

        public bool HasActivity { get; set; }

        public bool HasBillPay { get; set; }

        public bool HasChecks { get; set; }

        public bool HasCreditCard { get; set; }

        public bool HasDownload { get; set; }

        public RemoteDepositMethod RemoteDepositMethod { get; set; }

        public string RemoteDepositUrlScheme { get; set; }

        public bool RemoteDepositRequirePhoneNumber { get; set; }

        public bool HasStatements { get; set; }

        public bool HasTaxForms { get; set; }

        public bool HasTransfer { get; set; }

        public bool HasAlerts { get; set; }

        public bool HasOrderChecks { get; set; }
    }
}
