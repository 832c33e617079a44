/*
 * Describes one authentication factor: its mode, priority, code digit count, a masked contact
 * point, and whether it still needs setup.
 */
using HomeBanking.Api.Models.Client.Entity;

namespace HomeBanking.Api.Models.Client.Security
{
    /// <summary>
    /// New as of 7.0
    /// </summary>
    public class AuthenticationFactor
    {
        public AuthenticationMode Mode { get; set; }

        public string MaskedContactPoint { get; set; }

        public int NumberOfDigits { get; set; }

        public int Priority { get; set; }

        public bool NeedsSetup { get; set; }

        public AuthenticationFactor()
        {
        }

        public AuthenticationFactor(AuthenticationMode mode, int priority, int numberOfDigits, bool needsSetup = false)
        {
            Mode = mode;
            Priority = priority;
            NumberOfDigits = numberOfDigits;
            NeedsSetup = needsSetup;
        }

        /// <summary>
        /// Chains with needsSetup fixed to false, then stores the masked contact point, so a factor
        /// built this way starts with NeedsSetup false.
        /// </summary>
        public AuthenticationFactor(AuthenticationMode mode, int priority, int numberOfDigits, string maskedContactPoint) : this(mode, priority, numberOfDigits, false)
        {
            MaskedContactPoint = maskedContactPoint;
        }
    }
}
