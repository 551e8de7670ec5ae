// Stand-in for the phone's Preferences and SecureStorage: JSON files in the phone's data folder, so a restart keeps them.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace ZALREVIA.Phone;

/// <summary>A dictionary of named dictionaries kept in one JSON file.</summary>
class JsonFileStore(string path)
{
    /// <summary>
    /// The file is read once, when the store is built, and is rewritten whole on every change, so
    /// two stores on one path do not see each other's writes.
    /// </summary>
    readonly Dictionary<string, Dictionary<string, string>> data =
        File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) : new();

    public string Get(string group, string key)
    {
        lock (data) return data.TryGetValue(group ?? "", out var g) && g.TryGetValue(key, out var v) ? v : null;
    }

    public void Set(string group, string key, string value)
    {
        lock (data)
        {
            if (!data.TryGetValue(group ?? "", out var g)) data[group ?? ""] = g = new();
            if (value == null) g.Remove(key); else g[key] = value;
            Save();
        }
    }

    public void Clear(string group)
    {
        lock (data) { if (group == null) data.Clear(); else data.Remove(group); Save(); }
    }

    void Save() => File.WriteAllText(path, JsonSerializer.Serialize(data));
}

class FilePreferences(string path) : IPreferences
{
    readonly JsonFileStore store = new(path);

    public bool ContainsKey(string key, string sharedName = null) => store.Get(sharedName, key) != null;
    public void Remove(string key, string sharedName = null) => store.Set(sharedName, key, null);
    public void Clear(string sharedName = null) => store.Clear(sharedName ?? "");

    /// <summary>
    /// Values are kept as invariant-culture text, with dates in round-trip form, and Get converts
    /// them back.
    /// </summary>
    public void Set<T>(string key, T value, string sharedName = null) => store.Set(sharedName, key, value switch
    {
        null => null,
        DateTime d => d.ToString("O", CultureInfo.InvariantCulture),
        DateTimeOffset d => d.ToString("O", CultureInfo.InvariantCulture),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture),
    });

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        var s = store.Get(sharedName, key);
        if (s == null) return defaultValue;
        var t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        object v = t == typeof(DateTime) ? DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
            : t == typeof(DateTimeOffset) ? DateTimeOffset.Parse(s, CultureInfo.InvariantCulture)
            : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        return (T)v;
    }
}

/// <summary>No encryption: the phone stand-in keeps secrets in their own file.</summary>
class FileSecureStorage(string path) : ISecureStorage
{
    readonly JsonFileStore store = new(path);

    public Task<string> GetAsync(string key) => Task.FromResult(store.Get("", key));
    public Task SetAsync(string key, string value)
    {
        ArgumentNullException.ThrowIfNull(value);
        store.Set("", key, value);
        return Task.CompletedTask;
    }
    public bool Remove(string key)
    {
        var had = store.Get("", key) != null;
        store.Set("", key, null);
        return had;
    }
    public void RemoveAll() => store.Clear("");
}
