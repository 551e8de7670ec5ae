/*
 * Code-behind for a settings page with two bottom sheets, one for language and one for
 * notifications. Tapping a trigger toggles its sheet, and the injected view model gets callbacks
 * so it can close either sheet itself.
 */
using System;
using ZALREVIA.Shared.Behaviors;
using ZALREVIA.Profile.ViewModels;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Profile.Views;

public partial class AppSettingsPage : ContentPage
{
    private readonly AppSettingsViewModel _viewModel;

    public AppSettingsPage()
	{
		InitializeComponent();

        BindingContext = new AppSettingsViewModel();
	}

    public AppSettingsPage(AppSettingsViewModel viewModel)
    {
	    InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
        // Gives the view model close callbacks for each sheet, so its commands can dismiss them
        // without holding a reference to the page.
        _viewModel.CloseLanguageDialog = CloseLanguageBottomSheet;
        _viewModel.CloseNotificationDialog = CloseNotificationBottomSheet;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.OnAppearing();
    }

    private async void OpenBottomSheetLanguage(object sender, EventArgs e)
    {
        // If the sheet is open, it starts the animated close without awaiting it; otherwise it
        // awaits opening the sheet.
        if (LanguageBottomSheet.IsSheetOpen)
        {
            _ = LanguageBottomSheet.AnimateCloseSheet(true);
        }
        else
        {
            await LanguageBottomSheet.OpenBottomSheet();
        }
    }

    private async void OpenBottomSheetNotification(object sender, EventArgs e)
    {
        if (NotificationBottomSheet.IsSheetOpen)
        {
            _ = NotificationBottomSheet.AnimateCloseSheet(true);
        }
        else
        {
            await NotificationBottomSheet.OpenBottomSheet();
        }
    }

    /// <summary>
    /// Kept as async void so it fits the void callback assigned in the constructor.
    /// </summary>
    private async void CloseLanguageBottomSheet()
    {
        await LanguageBottomSheet.CloseBottomSheet();
    }

    private async void CloseNotificationBottomSheet()
    {
        await NotificationBottomSheet.CloseBottomSheet();
    }
}
