namespace ZALREVIA.Shared.Services;

/// <summary>
/// The platform secure storage, through an injectable service.
/// </summary>
public class SecureStorageService : ISecureStorage
{
    public Task<string> GetAsync(string key) => SecureStorage.Default.GetAsync(key);

    public Task SetAsync(string key, string value) => SecureStorage.Default.SetAsync(key, value);

    public bool Remove(string key) => SecureStorage.Default.Remove(key);

    public void RemoveAll() => SecureStorage.Default.RemoveAll();
}
