/*
 * Holds the signed-in user's session state in memory: session, permissions, URL catalog and menus.
 * Update stores what the login flow provides and derives the app menu from it. ClearAll and Logout
 * drop that state, and both end the server session through the login service first.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Client.Website;
using MobileBanking.Helpers;

namespace MobileBanking.Services
{
    public class SessionService : ISessionService
    {
        private ILoginService _loginService;
        private ISettingsService _settingsService;

        public Session Session { get; private set; }
        public UserPermissions Permissions { get; private set; }
        public UrlCatalog UrlCatalog { get; private set; }
        public UserMenu BankingMenu { get; private set; }
        public UserMenu AppMenu { get; private set; }

        public SessionService(ILoginService loginService, ISettingsService settingsService)
        {
            _loginService = loginService;
            _settingsService = settingsService;
        }

        public void Update(Session session, UserPermissions permissions, UserMenu bankingMenu, UrlCatalog urlCatalog)
        {
            Session = session;
            Permissions = permissions;
            BankingMenu = bankingMenu;
            UrlCatalog = urlCatalog;

            // AppMenu is rebuilt from the banking menu, URL catalog, permissions, the ATM-locator
            // setting and helpful links, with 1 passed as the lowest priority.
            AppMenu = UserMenuHelper.BuildAppMenu(bankingMenu, urlCatalog, permissions, _settingsService.Settings.HasAtmLocator, _settingsService.GetHelpfulLinks(1));
        }

        /// <summary>
        /// Logs out on the server only when the login service reports a logged-in state, then nulls
        /// the stored session data.
        /// </summary>
        public void ClearAll()
        {
			if (_loginService.IsLoggedIn)
			{
				InternalLogout();
			}

            Session = null;
            Permissions = null;
            BankingMenu = null;
            UrlCatalog = null;
        }

        /// <summary>
        /// InternalLogout runs unconditionally, after which ClearAll checks IsLoggedIn again and
        /// logs out a second time if it is still true.
        /// </summary>
        public void Logout()
        {
            InternalLogout();

            ClearAll();
        }

        private void InternalLogout()
        {
            _loginService.Logout(new ClientRequest(WellKnownData.Header));
        }
    }
}
