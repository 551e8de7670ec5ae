namespace ZALREVIA.Shared.Services;

/// <summary>
/// The app's secure storage. MAUI makes the ISecureStorage registered in DI the static
/// SecureStorage.Default once the app is built, so this hands on to the platform's storage taken
/// before that.
/// </summary>
public class SecureStorageService : ISecureStorage
{
    private readonly ISecureStorage _platform = SecureStorage.Default;

    public Task<string> GetAsync(string key) => _platform.GetAsync(key);

    public Task SetAsync(string key, string value) => _platform.SetAsync(key, value);

    public bool Remove(string key) => _platform.Remove(key);

    public void RemoveAll() => _platform.RemoveAll();
}
