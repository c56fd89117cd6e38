// Stand-in for Plugin.Fingerprint's CrossFingerprint: GARSANIA_FINGERPRINT "yes" (default) is a phone whose fingerprint matches; "no" a phone without biometrics.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        static readonly Lazy<IFingerprint> fingerprint = new Lazy<IFingerprint>(() => new PhoneFingerprint());

        public static IFingerprint Current => fingerprint.Value;
    }

    class PhoneFingerprint : IFingerprint
    {
        // Read on each call, so a test may change the setting while the app runs.
        static bool Accepts => !string.Equals(Environment.GetEnvironmentVariable("GARSANIA_FINGERPRINT")?.Trim(), "no", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The argument is ignored here; in the library it decides whether a device passcode also
        /// counts.
        /// </summary>
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(Accepts);

        public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(Accepts ? AuthenticationType.Fingerprint : AuthenticationType.None);

        /// <summary>
        /// No dialog is shown: the result comes only from GARSANIA_FINGERPRINT, so a wrong finger
        /// or a cancel never occurs here.
        /// </summary>
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();
            Console.WriteLine("[phone] asks for a fingerprint: " + authRequestConfig?.Title + " - " + authRequestConfig?.Reason);
            var result = Accepts
                ? new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.Succeeded }
                : new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable, ErrorMessage = "No biometrics on this phone." };
            Console.WriteLine("[phone] fingerprint: " + result.Status);
            return Task.FromResult(result);
        }
    }
}
