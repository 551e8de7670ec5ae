// Stand-in for Plugin.Maui.ScreenSecurity: the phone stand-in prints when the screen would be hidden from screenshots and the app switcher.
namespace Plugin.Maui.ScreenSecurity;

public interface IScreenSecurity
{
    void ActivateScreenSecurityProtection();

    void DeactivateScreenSecurityProtection();
}

public class ScreenSecurity : IScreenSecurity
{
    public static IScreenSecurity Default { get; } = new ScreenSecurity();

    public void ActivateScreenSecurityProtection() => Console.Out.WriteLine("[screen-security] on");

    public void DeactivateScreenSecurityProtection() => Console.Out.WriteLine("[screen-security] off");
}
