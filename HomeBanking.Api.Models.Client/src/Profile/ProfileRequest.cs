/*
 * Abstract base for profile changes. On top of the client header it carries a password, three
 * pairs of question id and answer, and a security image.
 */
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Profile
{
    public abstract class ProfileRequest : ClientRequest
    {
        public string Password { get; set; }

        public int SecurityQuestion1 { get; set; }

        public string SecurityAnswer1 { get; set; }

        public int SecurityQuestion2 { get; set; }

        public string SecurityAnswer2 { get; set; }

        public int SecurityQuestion3 { get; set; }

        public string SecurityAnswer3 { get; set; }

        public SecurityImage SecurityImage { get; set; }

        public ProfileRequest()
        {
        }

        /// <summary>
        /// Sets only Password. The question ids stay 0 and the answers and SecurityImage stay null,
        /// so a password-only change carries no question data.
        /// </summary>
        public ProfileRequest(ClientHeader header, string password) : base(header)
        {
            Password = password;
        }

        /// <summary>
        /// Fills every field in one call. Each question id is paired by position with the answer
        /// that follows it.
        /// </summary>
        public ProfileRequest(ClientHeader header, string password, int securityQuestion1, string securityAnswer1, int securityQuestion2, string securityAnswer2, int securityQuestion3, string securityAnswer3, SecurityImage securityImage) : base(header)
        {
            Password = password;
            SecurityQuestion1 = securityQuestion1;
            SecurityAnswer1 = securityAnswer1;
            SecurityQuestion2 = securityQuestion2;
            SecurityAnswer2 = securityAnswer2;
            SecurityQuestion3 = securityQuestion3;
            SecurityAnswer3 = securityAnswer3;
            SecurityImage = securityImage;
        }
    }
}
