using ZALREVIA.Shared.Behaviors;
using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

public partial class AppSettingsPage : ContentPage
{

    /// <summary>
    /// Page for language, notification and theme settings; the bindings in the markup depend on the
    /// view model set here.
    /// </summary>
    public AppSettingsPage()
	{
		InitializeComponent();

        BindingContext = new AppSettingsViewModel();
	}

     private void OpenBottomSheetLanguage(object? sender, EventArgs e)
    {
        // The same tap both opens and closes the sheet, depending on its current state.
        if (LanguageBottomSheet.IsSheetOpen)
        {
            // The animation task is discarded, so the handler returns before the sheet finishes
            // moving.
            _ = LanguageBottomSheet.AnimateCloseSheet(true);
        }
        else
        {
            _ = LanguageBottomSheet.AnimateOpenSheet(true);
        }
    }

     private void OpenBottomSheetNotification(object? sender, EventArgs e)
    {
        if (NotificationBottomSheet.IsSheetOpen)
        {
            _ = NotificationBottomSheet.AnimateCloseSheet(true);
        }
        else
        {
            _ = NotificationBottomSheet.AnimateOpenSheet(true);
        }
    }
}
