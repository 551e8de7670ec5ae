/*
 * Manages the third step of a power setup page, where the user picks a period. Preset radio
 * buttons set From to today and Until one month, six months, one year or three years later. The
 * "other period" option instead shows two date pickers, whose choices are copied into typed text
 * fields along with a day count. The page gives its ClearCustomDates and ShowSnackMessage methods
 * to the view model as callbacks, so the view model can reset these fields and show messages.
 */
using ZALREVIA.MPower.ViewModels;
using Microsoft.Maui.Controls;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.MPower.Views;

public partial class NewPowerStep3Page : ContentPage
{
    private readonly NewPowerStep3ViewModel _viewModel;

    public NewPowerStep3Page(NewPowerStep3ViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
        this._viewModel = viewModel;
        FromDatePicker.MinimumDate = DateTime.Today;
        // The end date must be at least one day after the start, so a custom range always covers
        // one day or more.
        ToDatePicker.MinimumDate = DateTime.Today.AddDays(1);
        FromDateSelector.Hint = Translations.From;
        ToDateSelector.Hint = Translations.UntilIncluding;
        _viewModel.From = DateTime.Today;
        // These defaults match the one-month radio button checked at the end of the constructor.
        _viewModel.Until = DateTime.Today.AddMonths(1);
        FromDateSelector.Typed = DateTime.Today.ToString("dd.MM.yyyy");
        ToDateSelector.Typed = DateTime.Today.AddDays(1).ToString("dd.MM.yyyy");
        CalculatedSuspendDays.Hint = "0";
        viewModel.ClearCustomDates = ClearCustomDates;
        _viewModel.ShowSnackMessage = ShowSnackMessage;
        OneMonthRadioButton.IsChecked = true;
    }

    private void DetailsEditor_OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        _viewModel.DetailsTextChanged(e.NewTextValue);
    }

    private void FromDatePicker_OnDateSelected(object? sender, DateChangedEventArgs e)
    {
        FromDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
        _viewModel.From = e.NewDate.Value;
        // Until moves to the day after the new start so it never comes before From, and Continue
        // stays off until an end date is picked again.
        _viewModel.Until = e.NewDate.Value.AddDays(1);
        ToDatePicker.MinimumDate = e.NewDate.Value.AddDays(1);
        ToDateSelector.Typed = "";
        CalculatedSuspendDays.Hint = "0";
        _viewModel.ContinueEnabled = false;
    }

    private void ToDatePicker_OnDateSelected(object? sender, DateChangedEventArgs e)
    {
        ToDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
        _viewModel.Until = e.NewDate.Value;
        // The count is whole days between the pickers, so a start of today and an end five days
        // later shows 5.
        TimeSpan calculatedDateDifference = (ToDatePicker.Date - FromDatePicker.Date).Value;
        CalculatedSuspendDays.Hint = calculatedDateDifference.Days.ToString();
        _viewModel.ContinueEnabled = true;
    }

    private void ClearCustomDates()
    {
        FromDateSelector.Typed = "";
        ToDateSelector.Typed = "";
        CalculatedSuspendDays.Hint = "0";
        ToDatePicker.MinimumDate = DateTime.Today.AddDays(1);
    }

    private async void ShowSnackMessage(bool result, string message)
    {
        await BottomSnack.ShowSnackMessage(result, message, 2000);
    }

    private void RadioButton_OnCheckedChanged(object? sender, CheckedChangedEventArgs e)
    {
        // Unchecking the previous button also raises this event, and only the newly checked button
        // should act.
        if(!e.Value || sender is not RadioButton rb)
        {
            return;
        }
        var rbValue = rb.Value;
        _viewModel.ShowCustomDateRange = false;
        ClearCustomDates();
        _viewModel.ContinueEnabled = true;
        DateTime from = DateTime.Today;
        _viewModel.From = from;
        // An unrecognised Value leaves Until as it was.
        _viewModel.Until = rbValue switch
        {
            "1" => from.AddMonths(1),
            "2" => from.AddMonths(6),
            "3" => from.AddYears(1),
            "4" => from.AddYears(3),
            _ => _viewModel.Until
        };
    }

    private void RadioButtonOtherPeriod_OnCheckedChanged(object? sender, CheckedChangedEventArgs e)
    {
        if(!e.Value)
        {
            return;
        }
        _viewModel.ShowCustomDateRange = true;
        _viewModel.ContinueEnabled = false;
    }
}
