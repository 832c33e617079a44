/*
 * Abstract response that exposes a user's authentication options: a security question,
 * multi-factor settings and a temporary device key, each null until set.
 */
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client
{
    public abstract class UserAuthOptionsResponse : ClientResponse, IUserAuthenticationOptions
    {
        public SecurityQuestion SecurityQuestion { get; set; }

        public MultiFactorAuthentication MultiFactorAuthentication { get; set; }

        public string TempDeviceKey { get; set; }

        public UserAuthOptionsResponse()
        {
        }

        public UserAuthOptionsResponse(Header header) : base(header)
        {
        }
    }
}
