// Stand-in for LocalizationResourceManager.Maui's LocalizeView: XAML names it as an ancestor type of a binding.
namespace LocalizationResourceManager.Maui;

public class LocalizeView : ContentView
{
}
