using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// Stand-in for Firebase Analytics, which has no build for this target: events go to the app log.
/// </summary>
public class FirebaseAnalyticsService : IFirebaseAnalyticsService
{
    public void Log(string value, string eventName = "screen_view", string paramName = "screen_name") =>
        Log(eventName, new Dictionary<string, string> { [paramName] = value });

    public void Log(string eventName, IDictionary<string, string> parameters) =>
        Logg.Log(eventName + ": " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
}
