// Stand-in for the phone's permission dialogs: every permission the app asks for is granted.
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;

namespace ZALREVIA.Phone;

/// <summary>MAUI has no setter for permissions on plain net10.0, so their base methods are patched in place.</summary>
static class PhonePermissions
{
    static bool installed;

    public static void Install()
    {
        if (installed) return;
        installed = true;
        var harmony = new Harmony("ZALREVIA.Phone");
        var granted = new HarmonyMethod(typeof(PhonePermissions).GetMethod(nameof(Granted)));
        harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod(nameof(Permissions.BasePermission.RequestAsync)), prefix: granted);
        harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod(nameof(Permissions.BasePermission.CheckStatusAsync)), prefix: granted);
    }

    public static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }
}
