// Stand-in for MainActivity's intents: a link that opens the app or reaches it while it runs (see 002_ZALREVIACore/src/MainActivity.cs).
namespace ZALREVIA.Phone;

/// <summary>The phone knows the app only by name here, so the app's types are found at run time.</summary>
static class PhoneLinks
{
    /// <summary>OnNewIntent: the running app gets the link.</summary>
    public static void NewIntent(string url) =>
        AppType("ZALREVIA.Shared.AppLinks.AppLinkObservables", "ZALREVIA.Shared").GetMethod("Publish")!.Invoke(null, new object[] { url });

    /// <summary>OnCreate: the link that started the app; an MSign sign-in return also tells who signed in.</summary>
    public static void Launched(string url)
    {
        NewIntent(url);
        if (!url.Contains("msc://auth?id=") || !Guid.TryParse(url.Replace("msc://auth?id=", null), out var requestId)) return;
        var message = Activator.CreateInstance(AppType("ZALREVIA.Shared.Models.API.Authentication.UserAuthenticatedMessage", "ZALREVIA.Shared"))!;
        message.GetType().GetProperty("RequestId")!.SetValue(message, requestId);
        var messenger = AppType("CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger", "CommunityToolkit.Mvvm").GetProperty("Default")!.GetValue(null);
        AppType("CommunityToolkit.Mvvm.Messaging.IMessengerExtensions", "CommunityToolkit.Mvvm").GetMethods()
            .First(m => m.Name == "Send" && m.GetParameters().Length == 2 && m.GetGenericArguments().Length == 1)
            .MakeGenericMethod(message.GetType()).Invoke(null, new[] { messenger, message });
    }

    static Type AppType(string name, string assembly) =>
        Type.GetType($"{name}, {assembly}") ?? throw new InvalidOperationException($"{name} is not loaded");
}
