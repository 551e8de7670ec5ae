// Stand-in for the phone's page-busy indicator: a page that is busy before its window reaches it shows nothing.
using System.Reflection;
using HarmonyLib;

namespace ZALREVIA.Phone;

/// <summary>
/// Shell raises a pushed page's Appearing from its ParentSet event, before the window is handed down to it, and MAUI's
/// Page.IsBusy then reads Window.AlertManager from a null Window; the phone shows no busy indicator there instead.
/// </summary>
static class PhonePageBusy
{
    static bool installed;

    public static void Install()
    {
        if (installed) return;
        installed = true;
        new Harmony("ZALREVIA.Phone.PageBusy").Patch(typeof(Page).GetMethod("OnPageBusyChanged", BindingFlags.Instance | BindingFlags.NonPublic),
            prefix: new HarmonyMethod(typeof(PhonePageBusy).GetMethod(nameof(InWindow))));
    }

    public static bool InWindow(Page __instance) => __instance.Window != null;
}
