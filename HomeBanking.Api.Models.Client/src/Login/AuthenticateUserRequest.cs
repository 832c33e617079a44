using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Request to authenticate user
    /// </summary>
    public class AuthenticateUserRequest : ClientRequest
    {
        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Security question to be answered (only used if the user did not have a device id)
        /// </summary>
        public SecurityQuestionGroup SecurityQuestionNum { get; set; }
        /// <summary>
        /// Security answer (only used if the user did not have a device id)
        /// </summary>
        public string SecurityAnswer { get; set; }
        /// <summary>
        /// Multi factor auth code (only used if the user is doing mulit factor authentication)
        /// </summary>
        public string MultiFactorAuthCode { get; set; }
        /// <summary>
        /// Authentication mode to be used (only used if the user is doing mulit factor authentication)
        /// </summary>
        public AuthenticationMode RequestedAuthMode { get; set; }
        /// <summary>
        /// Sets default authentication mode so that it does not need to be selected later
        /// </summary>
        public bool MakeRequestedAuthModeDefault { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public AuthenticateUserRequest()
        {
        }
        /// <summary>
        /// Base constructor for authentication request
        /// </summary>
        /// <param name="header"></param>
        /// <param name="username"></param>
        private AuthenticateUserRequest(ClientHeader header, string username)
            : base(header)
        {
            // Both public constructors chain here, so Username and the header are always set
            // before the path-specific fields.
            Username = username;
        }

        //used if user is answering security question
        public AuthenticateUserRequest(ClientHeader header, string username, SecurityQuestionGroup securityQuestionNum, string securityAnswer)
            : this(header, username)
        {
            // Code and auth mode fields stay at their defaults on this path, so RequestedAuthMode
            // is None.
            SecurityQuestionNum = securityQuestionNum;
            SecurityAnswer = securityAnswer;
        }

        //used if user is providing mfa code
        public AuthenticateUserRequest(ClientHeader header, string username, string multiFactorAuthCode, AuthenticationMode requestedAuthMode, bool makeRequestedAuthModeDefault = false)
            : this(header, username)
        {
            // Security question fields stay at their defaults here, so SecurityQuestionNum is
            // First (zero) and SecurityAnswer is null.
            MultiFactorAuthCode = multiFactorAuthCode;
            RequestedAuthMode = requestedAuthMode;
            MakeRequestedAuthModeDefault = makeRequestedAuthModeDefault;
        }
    }
}
