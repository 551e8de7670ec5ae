/*
 * Holds app-wide static values that live for the whole process, plus ForceUpdate, a data class of
 * two integer versions and a flag.
 */
namespace ZALREVIA.Shared.Utility;
public static class StaticFieldUse
{
    public static string URL_MSIGN_CONFIRM { get; set; }
    public static string REQUEST_ID_MSIGN_CONFIRM { get; set; }
    public static Action<string> ACTION_MSIGN_CONFIRM { get; set; }

    public static bool ForceUpdatePopupShowed = false;
}

public class ForceUpdate{
    public int actual_version { get; set; }
    public int min_version { get; set; }
    public bool forced { get; set; }
}
