// Stand-in for Firebase Remote Config: no remote project publishes parameters here, so every key reads as Firebase's empty default.
namespace Firebase.RemoteConfig;

public class FirebaseRemoteConfig
{
    public static FirebaseRemoteConfig Instance { get; } = new();

    /// <summary>The fetch interval only matters to a server that is not there.</summary>
    public Task SetConfigSettingsAsync(FirebaseRemoteConfigSettings settings) => Task.CompletedTask;

    /// <summary>Fetches the published parameters and activates them; there are none, so nothing changes.</summary>
    public Task<bool> FetchAndActivate() => Task.FromResult(false);

    /// <summary>A key with no published value reads as the empty string.</summary>
    public string GetString(string key) => "";
}

public class FirebaseRemoteConfigSettings
{
    public class Builder
    {
        public Builder SetMinimumFetchIntervalInSeconds(long seconds) => this;

        public FirebaseRemoteConfigSettings Build() => new();
    }
}
