using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Client.Website;

namespace MobileBanking.Services
{
    /// <summary>
    /// The signed-in session with the user's permissions, menus and web addresses.
    /// </summary>
    public interface ISessionService
    {
        Session Session { get; }
        UserPermissions Permissions { get; }
        UrlCatalog UrlCatalog { get; }
        UserMenu BankingMenu { get; }
        UserMenu AppMenu { get; }
        void Update(Session session, UserPermissions permissions, UserMenu bankingMenu, UrlCatalog urlCatalog);
        void ClearAll();
        void Logout();
    }
}
