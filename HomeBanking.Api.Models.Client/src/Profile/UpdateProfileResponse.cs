/*
 * Reports whether a profile update succeeded. The header-only constructor leaves WasSuccessful at
 * false, so only the two-argument form can signal success.
 */
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Profile
{
    public class UpdateProfileResponse : ClientResponse
    {
        public bool WasSuccessful { get; set; }

        public UpdateProfileResponse()
        {
        }

        public UpdateProfileResponse(Header header) : base(header)
        {
        }

        public UpdateProfileResponse(Header header, bool wasSuccessful) : base(header)
        {
            WasSuccessful = wasSuccessful;
        }
    }
}
