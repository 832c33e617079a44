using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Profile;
namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Request to set a new password on log in
    /// </summary>
    public class NewPasswordRequest : UpdateProfileRequest
    {
        /// <summary>
        /// Device fingerprint
        /// </summary>
        public string Fingerprint { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public NewPasswordRequest()
        {
        }

        /// <summary>
        /// Always passes true as the last base argument; currentPassword may be null.
        /// </summary>
        public NewPasswordRequest(ClientHeader header, string password, string currentPassword = null, string fingerprint = null)
            :base(header, password, currentPassword, true)
        {  
            Fingerprint = fingerprint;
        }
    }
}
