/*
 * Concrete profile update request that adds the current password and a forced-change flag to the
 * base profile fields.
 */
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Profile
{
    public class UpdateProfileRequest : ProfileRequest
    {
        public string CurrentPassword { get; set; }

        public bool IsForced { get; set; }

        public UpdateProfileRequest()
        {
        }

        /// <summary>
        /// Password-only path: the base sets just the new Password, and this constructor adds
        /// CurrentPassword and IsForced.
        /// </summary>
        public UpdateProfileRequest(ClientHeader header, string password, string currentPassword, bool isForced) : base(header, password)
        {
            CurrentPassword = currentPassword;
            IsForced = isForced;
        }

        /// <summary>
        /// Full path: forwards all profile fields to the base, then sets the same two extra fields.
        /// </summary>
        public UpdateProfileRequest(ClientHeader header, string password, int securityQuestion1, string securityAnswer1, int securityQuestion2, string securityAnswer2, int securityQuestion3, string securityAnswer3, SecurityImage securityImage, string currentPassword, bool isForced) : base(header, password, securityQuestion1, securityAnswer1, securityQuestion2, securityAnswer2, securityQuestion3, securityAnswer3, securityImage)
        {
            CurrentPassword = currentPassword;
            IsForced = isForced;
        }
    }
}
