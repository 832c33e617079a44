using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Response when verifying password
    /// </summary>
    public class VerifyPasswordResponse : UserAuthOptionsResponse
    {
        /// <summary>
        /// If the user is currently locked out from bad login attempts
        /// </summary>
        public bool IsLockedOut { get; set; }
        /// <summary>
        /// If the password is correct
        /// </summary>
        public bool IsPasswordCorrect { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public VerifyPasswordResponse()
        {
        }

        /// <summary>
        /// Both flags start false until the caller sets them.
        /// </summary>
        public VerifyPasswordResponse(Header header)
            : base(header)
        {
            
        }
    }
}
