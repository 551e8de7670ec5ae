/*
 * Contract for PIN checks, PIN hashing and biometric checks. IsValid returns a string rather than
 * a bool.
 */
using Plugin.Fingerprint.Abstractions;

namespace ZALREVIA.Shared.Interfaces.Services;

public interface IPinService
{
    public string IsValid(string pin);

    public string HashPin(string pin);

    public Task<bool> RequestBiometricsAsync();
    public Task<bool> CanUseBiometricsAsync();
    public Task<AuthenticationType> GetBioAuthenticationType();
}
