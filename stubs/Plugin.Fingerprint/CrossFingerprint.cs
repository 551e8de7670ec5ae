// Stand-in for Plugin.Fingerprint: the phone stand-in's sensor is a fingerprint reader that always recognises its owner.
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new DeviceFingerprint();

        /// <summary>
        /// Unlike Plugin.Fingerprint, availability is always true here, and AuthenticateAsync
        /// succeeds at once without showing any prompt, only printing the title and reason.
        /// </summary>
        sealed class DeviceFingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(true);

            public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(AuthenticationType.Fingerprint);

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration configuration, CancellationToken token = default)
            {
                Console.Out.WriteLine($"[fingerprint] {configuration.Title}: {configuration.Reason}");
                return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = true });
            }
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        Task<AuthenticationType> GetAuthenticationTypeAsync();

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration configuration, CancellationToken token = default);
    }

    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    public class AuthenticationRequestConfiguration(string title, string reason)
    {
        public string Title { get; } = title;

        public string Reason { get; } = reason;
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; init; }
    }
}
