/*
 * Position is the index of the slide on show. Next moves it forward one slide at a time and, from
 * the last slide, opens the terms page instead of moving on.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using ZALREVIA.Core.Views;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Core.ViewModels;

/// <summary>
/// The first-run slides; after the last one the terms and conditions are shown for acceptance.
/// </summary>
public partial class OnboardingViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    private int position;

    /// <summary>
    /// The titles and descriptions are given as functions, so their text is read from Translations
    /// when needed rather than fixed when the list is built.
    /// </summary>
    public ObservableCollection<OnboardingItem> Items { get; } = new()
    {
        new OnboardingItem { Id = 1, Title = new(() => Translations.Payments), Description = new(() => Translations.OnboardingPaymentsDescription) },
        new OnboardingItem { Id = 2, Title = new(() => Translations.MyDocuments), Description = new(() => Translations.OnboardingDocumentsDescription) },
        new OnboardingItem { Id = 3, Title = new(() => Translations.QrScanner), Description = new(() => Translations.OnboardingQrDescription) },
    };

    public OnboardingViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    private async Task Next()
    {
        // With three items, positions 0 and 1 move forward, and position 2 opens the terms page.
        // Position is not reset when leaving.
        if (Position < Items.Count - 1)
            Position++;
        else
            await _navigationService.GoToAsync(nameof(TermsAndConditionsContentPage), true);
    }
}
