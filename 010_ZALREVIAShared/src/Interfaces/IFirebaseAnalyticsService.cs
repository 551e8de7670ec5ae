/*
 * Analytics logging contract. The one-value overload defaults to a screen_view event with a
 * screen_name parameter.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IFirebaseAnalyticsService
{
    void Log(string value, string eventName = "screen_view", string paramName = "screen_name");
    void Log(string eventName, IDictionary<string, string> parameters);
}
