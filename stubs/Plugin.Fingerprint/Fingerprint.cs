// Stand-in for Plugin.Fingerprint: a sensor present when FINGERPRINT_SENSOR is set (not "0"/"false"), scanned on the text screen.
using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceScreen;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAuthenticationResultStatus { Unknown, Succeeded, FallbackRequested, Failed, Canceled, TooManyAttempts, UnknownError, NotAvailable }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason) { Title = title; Reason = reason; }

        public string Title { get; }
        public string Reason { get; }
        public string FallbackTitle { get; set; }
        public bool AllowAlternativeAuthentication { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new Sensor();

        class Sensor : IFingerprint
        {
            const int MaxAttempts = 5;
            int _failures;

            static bool HasSensor
            {
                get
                {
                    var setting = Environment.GetEnvironmentVariable("FINGERPRINT_SENSOR");
                    return !string.IsNullOrEmpty(setting) && setting != "0" && !setting.Equals("false", StringComparison.OrdinalIgnoreCase);
                }
            }

            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(HasSensor || allowAlternativeAuthentication);

            /// <summary>Waits for a scan until it matches, is cancelled or fails too often; with no sensor, the device passcode stands in when allowed.</summary>
            public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config, CancellationToken cancellationToken = default)
            {
                var passcode = !HasSensor;
                if (passcode && !config.AllowAlternativeAuthentication)
                    return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable };
                var (match, miss) = passcode ? ("right passcode", "wrong passcode") : ("enrolled finger", "other finger");
                while (true)
                {
                    if (_failures >= MaxAttempts)
                        return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.TooManyAttempts };
                    var answer = await Screen.Ask($"{config.Title}: {config.Reason}", match, miss, "cancel");
                    if (answer == "cancel")
                        return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.Canceled };
                    if (answer == match)
                    {
                        _failures = 0;
                        return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.Succeeded };
                    }
                    _failures++;
                }
            }
        }
    }
}
