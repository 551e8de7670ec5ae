/*
 * Displays a power found by its code, handed in as a PowerByCodeData under the "PowerModel" query
 * key. ApplyQueryAttributes stores it and derives two display strings from its Authorization: the
 * code split into groups of four, and the actual validity period as two day.month.year dates.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MPower.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.MPower.ViewModels;

/// <summary>
/// The power found by its code: who gave it to whom, its type, period and status, and its public
/// fields.
/// </summary>
public partial class VerifyResultViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    PowerByCodeData result;

    [ObservableProperty]
    string code;

    [ObservableProperty]
    string period;

    public VerifyResultViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (!query.TryGetValue("PowerModel", out var value))
            return;

        Result = (PowerByCodeData)value;
        var power = Result.Authorization;
        // Chunk(4) splits the code into groups of four joined by spaces, so "ABCDEFGHIJ" gives
        // "ABCD EFGH IJ"; only the last group can be shorter.
        Code = string.Join(" ", power.Code.Chunk(4).Select(part => new string(part)));
        // Uses the actual validity dates, each formatted as dd.MM.yyyy and joined by " - ".
        Period = $"{power.ActualValidFrom:dd.MM.yyyy} - {power.ActualValidTo:dd.MM.yyyy}";
    }

    [RelayCommand]
    async Task Back()
    {
        await _navigationService.GoBackAsync();
    }
}
