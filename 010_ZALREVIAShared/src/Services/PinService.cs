/*
 * Checks PIN strength through PinValidationHelper, hashes PINs for storage, and wraps the
 * fingerprint plugin's prompt and capability queries.
 */
using System.Security.Cryptography;
using System.Text;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility.Validation;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// PIN strength rules, the stored PIN hash and the device's biometric prompt.
/// </summary>
public class PinService : IPinService
{
    public string IsValid(string pin) => PinValidationHelper.IsValid(pin);

    /// <summary>
    /// Produces the SHA-256 of the UTF-8 bytes as a 64-character uppercase hex string. The same PIN
    /// always gives the same string, so a stored hash and an entered hash compare with plain string
    /// equality.
    /// </summary>
    public string HashPin(string pin) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(pin)));

    public async Task<bool> RequestBiometricsAsync()
    {
        var result = await CrossFingerprint.Current.AuthenticateAsync(
            new AuthenticationRequestConfiguration(Translations.BioAuthentication, Translations.EnterYourPin));
        // Only a successful authentication returns true. A cancelled or failed prompt returns
        // false.
        return result.Authenticated;
    }

    public Task<bool> CanUseBiometricsAsync() => CrossFingerprint.Current.IsAvailableAsync();

    public Task<AuthenticationType> GetBioAuthenticationType() => CrossFingerprint.Current.GetAuthenticationTypeAsync();
}
