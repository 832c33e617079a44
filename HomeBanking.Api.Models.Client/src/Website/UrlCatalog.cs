/*
 * Collects the URLs and script snippets a client uses, grouped as base, login, main navigation and
 * script entries. TransferUrls starts as an empty list, while every other value starts null.
 */
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.Website
{
    public class UrlCatalog
    {
        // Base URL
        public string BaseDomain { get; set; }

        public string DesktopUrl { get; set; }

        public string MobileUrl { get; set; }

        public List<string> TransferUrls { get; set; } = new List<string>();

        // Login Pages
        public string LoginBypassUrl { get; set; }

        public string LogoutUrl { get; set; }

        public string TimeoutUrl { get; set; }

        // Main Nav Pages
        public string LoginUrl { get; set; }

        public string AccountsUrl { get; set; }

        public string StatementUrl { get; set; }

        public string RemoteDepositUrl { get; set; }

        // Script
        public string RefreshSessionScript { get; set; }

        public string RefreshSessionAnchor { get; set; }
    }
}
