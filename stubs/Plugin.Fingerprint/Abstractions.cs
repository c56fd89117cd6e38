// Stand-in for Plugin.Fingerprint.Abstractions: the request, the result and the interface the app uses.
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        Task<AuthenticationType> GetAuthenticationTypeAsync();

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancelToken = default);
    }

    /// <summary>
    /// The library's enum also has Face; only None and Fingerprint exist here.
    /// </summary>
    public enum AuthenticationType
    {
        None,
        Fingerprint
    }

    /// <summary>
    /// Only two statuses here; the library also has others, such as Failed and Canceled.
    /// </summary>
    public enum FingerprintAuthenticationResultStatus
    {
        NotAvailable,
        Succeeded
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class AuthenticationHelpTexts
    {
        public string MovedTooFast { get; set; }
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }

        public string CancelTitle { get; set; }

        public string FallbackTitle { get; set; }

        public bool AllowAlternativeAuthentication { get; set; }

        public bool ConfirmationRequired { get; set; } = true;

        public AuthenticationHelpTexts HelpTexts { get; } = new AuthenticationHelpTexts();
    }
}
