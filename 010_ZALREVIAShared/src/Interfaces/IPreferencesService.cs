/*
 * Contract for typed key-value settings. Each supported type has a Get that takes a defaultValue
 * of that type and a matching Set. Every type except int also has overloads that take sharedName,
 * which names a separate store. The overload is chosen by the static type of the argument:
 * Get(key, 0) reads an int, Get(key, 0L) reads a long, Get(key, 0.0) reads a double and Get(key,
 * 0f) reads a float. A literal of the wrong type therefore reads or writes a different kind of
 * value.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Memory;

namespace ZALREVIA.Shared.Interfaces;

public interface IPreferencesService
{
    // defaultValue bool
    bool Get(string key, bool defaultValue);

    /// <summary>
    /// The sharedName overloads add a store name to the lookup, so the same key can be used in
    /// different named stores.
    /// </summary>
    bool Get(string key, bool defaultValue, string sharedName);

    // defaultValue DateTime
    DateTime Get(string key, DateTime defaultValue);

    DateTime Get(string key, DateTime defaultValue, string sharedName);

    /// defaultValue double
    double Get(string key, double defaultValue);

    double Get(string key, double defaultValue, string sharedName);

    // defaultValue float
    float Get(string key, float defaultValue);

    float Get(string key, float defaultValue, string sharedName);

    // defaultValue int
    int Get(string key, int defaultValue);

    // defaultValue long
    long Get(string key, long defaultValue);

    long Get(string key, long defaultValue, string sharedName);

    // defaultValue string
    string Get(string key, string defaultValue);

    string Get(string key, string defaultValue, string sharedName);

    // Remove
    void Remove(string key);

    void Remove(string key, string sharedName);

    // Set bool value
    void Set(string key, bool value);

    void Set(string key, bool value, string sharedName);

    // Set DateTime value
    void Set(string key, DateTime value);

    void Set(string key, DateTime value, string sharedName);

    // Set double value
    void Set(string key, double value);

    void Set(string key, double value, string sharedName);

    // Set float value
    void Set(string key, float value);

    void Set(string key, float value, string sharedName);

    // Set int value
    void Set(string key, int value);

    void Set(string key, int value, string sharedName);

    // Set long value
    void Set(string key, long value);

    void Set(string key, long value, string sharedName);

    // Set string value
    void Set(string key, string value);

    void Set(string key, string value, string sharedName);
}
