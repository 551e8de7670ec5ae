namespace ZALREVIA.Payments.Common;

/// <summary>
/// Values handed from one page to another in memory (a picked bank, region, beneficiary...).
/// </summary>
public class DataStorageSingleton
{
    public static DataStorageSingleton Instance { get; } = new();

    readonly Dictionary<string, object> _values = new();

    public void Put(string key, object value) => _values[key] = value;

    /// <summary>
    /// Null when nothing is stored under the key.
    /// </summary>
    public object Get(string key) => _values.GetValueOrDefault(key);

    /// <summary>
    /// Returns the value and removes it.
    /// </summary>
    public object Pop(string key) => _values.Remove(key, out var value) ? value : null;
}
