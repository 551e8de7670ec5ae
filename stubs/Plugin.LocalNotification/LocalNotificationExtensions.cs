// Stand-in for Plugin.LocalNotification's builder call: the app shows no local notification, so there is nothing to set up.
namespace Plugin.LocalNotification;

public static class LocalNotificationExtensions
{
    public static MauiAppBuilder UseLocalNotification(this MauiAppBuilder builder) => builder;
}
