using MobileBanking.Helpers;
using Plugin.Fingerprint;

namespace MobileBanking.Droid.Helpers
{
    /// <summary>
    /// The biometry the fingerprint sensor offers; Android reports no face sensor here.
    /// </summary>
    public class PlatformEnvironmentHelper : IPlatformEnvironmentHelper
    {
        public BiometryType GetSupportedBiometry() =>
            CrossFingerprint.Current.IsAvailableAsync().Result ? BiometryType.Fingerprint : BiometryType.None;
    }
}
