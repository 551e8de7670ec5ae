/*
 * Names of the keys under which preferences are stored. The first three keys use a dotted prefix,
 * and the rest use underscore names.
 */
namespace ZALREVIA.Shared.Constants;

public static class SharedPreferenceNames
{
    public const string Language = "language";
    public const string TermsAndConditionsAccepted = "general.termsAndConditionsAccepted";
    public const string BiometricAuthAvailable = "general.biometricAuthAvailable";

    public const string ThemePreference = "theme_preference";
    public const string NotificationPreference = "notification_preference";
    public const string StatusBarColorPreference = "status_bar_preference";
    public const string HasCompany = "has_company";
    public const string JuridicalRole = "selected_role_juridical";
    public const string CompanyName = "company_name";
    /// <summary>
    /// The stored strings differ from the constant names, so ForceUpdate is stored as "app_update".
    /// Any search for a stored key must use the value, not the name.
    /// </summary>
    public const string Version = "app_version";
    public const string MinVersion = "min_version";
    public const string ForceUpdate = "app_update";
}
