/*
 * Forwards typed get, set and remove calls to the platform's default preferences store, so callers
 * can depend on an interface instead of the static Preferences class. The overloads with
 * sharedName work in a separately named preference container, and the others use the default
 * container, so a value must be read back from the same container it was written to. Each method
 * is a single pass-through, and this class holds no state of its own.
 */
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// The platform preferences, through an injectable service.
/// </summary>
public class PreferencesService : IPreferencesService
{
    /// <summary>
    /// Read on every call instead of being cached, so every method always reaches whatever
    /// Preferences.Default currently is.
    /// </summary>
    private static IPreferences Store => Preferences.Default;

    /// <summary>
    /// The given default comes back when the key has no value in that container.
    /// </summary>
    public bool Get(string key, bool defaultValue) => Store.Get(key, defaultValue);
    public bool Get(string key, bool defaultValue, string sharedName) => Store.Get(key, defaultValue, sharedName);
    public DateTime Get(string key, DateTime defaultValue) => Store.Get(key, defaultValue);
    public DateTime Get(string key, DateTime defaultValue, string sharedName) => Store.Get(key, defaultValue, sharedName);
    public double Get(string key, double defaultValue) => Store.Get(key, defaultValue);
    public double Get(string key, double defaultValue, string sharedName) => Store.Get(key, defaultValue, sharedName);
    public float Get(string key, float defaultValue) => Store.Get(key, defaultValue);
    public float Get(string key, float defaultValue, string sharedName) => Store.Get(key, defaultValue, sharedName);
    public int Get(string key, int defaultValue) => Store.Get(key, defaultValue);
    public long Get(string key, long defaultValue) => Store.Get(key, defaultValue);
    public long Get(string key, long defaultValue, string sharedName) => Store.Get(key, defaultValue, sharedName);
    /// <summary>
    /// Strings follow the same rule: the supplied default, which may be null, is returned when the
    /// key is absent.
    /// </summary>
    public string Get(string key, string defaultValue) => Store.Get(key, defaultValue);
    public string Get(string key, string defaultValue, string sharedName) => Store.Get(key, defaultValue, sharedName);

    /// <summary>
    /// Removes the key from the default container only; a key in a named container needs the
    /// sharedName overload.
    /// </summary>
    public void Remove(string key) => Store.Remove(key);
    public void Remove(string key, string sharedName) => Store.Remove(key, sharedName);

    /// <summary>
    /// Each Set overwrites any earlier value for the key in the same container.
    /// </summary>
    public void Set(string key, bool value) => Store.Set(key, value);
    public void Set(string key, bool value, string sharedName) => Store.Set(key, value, sharedName);
    public void Set(string key, DateTime value) => Store.Set(key, value);
    public void Set(string key, DateTime value, string sharedName) => Store.Set(key, value, sharedName);
    public void Set(string key, double value) => Store.Set(key, value);
    public void Set(string key, double value, string sharedName) => Store.Set(key, value, sharedName);
    public void Set(string key, float value) => Store.Set(key, value);
    public void Set(string key, float value, string sharedName) => Store.Set(key, value, sharedName);
    public void Set(string key, int value) => Store.Set(key, value);
    public void Set(string key, int value, string sharedName) => Store.Set(key, value, sharedName);
    public void Set(string key, long value) => Store.Set(key, value);
    public void Set(string key, long value, string sharedName) => Store.Set(key, value, sharedName);
    public void Set(string key, string value) => Store.Set(key, value);
    public void Set(string key, string value, string sharedName) => Store.Set(key, value, sharedName);
}
