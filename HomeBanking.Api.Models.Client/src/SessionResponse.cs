/*
 * Abstract base for responses that carry a session, bundling it with the user's permissions,
 * banking menu and URL catalog. Each of these stays null until set.
 */
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Client.Website;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client
{
    public abstract class SessionResponse : ClientResponse
    {
        public Session Session { get; set; }

        public UserPermissions Permissions { get; set; }

        public UserMenu BankingMenu { get; set; }

        public UrlCatalog UrlCatalog { get; set; }

        public SessionResponse()
        {
        }

        public SessionResponse(Header header) : base(header)
        {
        }
    }
}
