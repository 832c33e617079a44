using System;

namespace MobileBanking.Helpers
{
    /// <summary>
    /// The biometric sensors a device has.
    /// </summary>
    [Flags]
    public enum BiometryType
    {
        None = 0,
        Fingerprint = 1,
        Face = 2
    }

    /// <summary>
    /// Facts about the device; the platform supplies it through DependencyService.
    /// </summary>
    public interface IPlatformEnvironmentHelper
    {
        BiometryType GetSupportedBiometry();
    }
}
