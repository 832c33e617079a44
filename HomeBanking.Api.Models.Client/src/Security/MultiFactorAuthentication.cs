using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.Security
{
    /// <summary>
    /// Multi-factor state for a sign-in; both factor lists start empty, so an empty list means
    /// none, not unknown.
    /// </summary>
    public class MultiFactorAuthentication
    {
        public bool IsRequired { get; set; }

        public AuthenticationMode CurrentMode { get; set; }

        public IList<AuthenticationFactor> Factors { get; set; } = new List<AuthenticationFactor>();

        public IList<AuthenticationFactor> AddableFactors { get; set; } = new List<AuthenticationFactor>();

        /// <summary>
        /// Flags reporting a failed code check or a code that could not be sent.
        /// </summary>
        public bool IsInvalid { get; set; }

        public bool CouldNotSendCode { get; set; }

        public bool CanSetDefaultMode { get; set; }

        public bool ShouldAddFactors { get; set; }

        public bool IsForcedSetup { get; set; }

        /// <summary>
		/// When email provider is down, don't allow user to use email for fallback days, but do let user set the contact point
		/// </summary>
        public bool IsEmailEverAllowed { get; set; }
    }
}
