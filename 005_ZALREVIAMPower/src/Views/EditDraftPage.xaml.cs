/*
 * Runs a page for editing a draft power. The constructor gives the view model callbacks for the
 * person-type sheet, the period radio buttons and clearing the commissioner IDNP. OnAppearing
 * copies the stored values into the controls. After that, the date pickers, radio buttons and IDNP
 * field write back to the view model and recompute DateValid and ContinueEnabled. Picking a From
 * date clears Until and the day count until a new To date is picked.
 */
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.Payments.Helpers;
using System;
using Microsoft.Maui.Controls;

namespace ZALREVIA.MPower.Views;

public partial class EditDraftPage : ContentPage
{
    private readonly EditDraftViewModel _viewModel;
    public EditDraftPage(EditDraftViewModel viewModel)
    {
        InitializeComponent();

        // The stored reference serves OnAppearing and every event handler below.
        BindingContext = _viewModel = viewModel;

        // These delegates let the view model drive page controls it holds no reference to.
        viewModel.OpenPersonTypeBottomSheet = OpenPersonBottomSheet;
        viewModel.ClosePersonTypeBottomSheet = ClosePersonBottomSheet;
        viewModel.CheckButtonByPeriod = CheckButtonByPeriod;
        viewModel.ClearComissionerIdnp = ClearComisiionerValue;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        CommisionerIdnp.Value = _viewModel.CommisionerIdnp;

        AdditionalDetailsEditor.Text = _viewModel.Details;

        FromDatePicker.MinimumDate = DateTime.Today;
        // The picker takes the stored Until before its minimum is raised, so the minimum cannot
        // move it; a date picked later must be at least one day after From.
        ToDatePicker.Date = _viewModel.Until;
        ToDatePicker.MinimumDate =  _viewModel.From.AddDays(1);

        FromDateSelector.Typed = _viewModel.From.ToString("dd.MM.yyyy");
        ToDateSelector.Typed = _viewModel.Until.ToString("dd.MM.yyyy");

        FromDateSelector.Hint = Shared.Resources.Translations.Translations.From;
        ToDateSelector.Hint = Shared.Resources.Translations.Translations.UntilIncluding;

        // The handler is replaced each time the page appears. A valid IDNP is copied, but Continue
        // stays off when it equals UserIdnp. DateValid is not consulted here.
        CommisionerIdnp.ListenerTextChangedIsValidated = isValid =>
        {
            _viewModel.IdnpValid = isValid;
            
            if (isValid) 
            {
                _viewModel.CommisionerIdnp = CommisionerIdnp.Value;
                _viewModel.ContinueEnabled = CommisionerIdnp.Value != _viewModel.UserIdnp;
            }
            else
            {
                _viewModel.ContinueEnabled = false;
            }
        };
        
        // The day count comes from NewPower's active range. For example, ActiveFrom on the 1st and
        // ActiveUntil on the 11th gives 10. It is set as Hint, not Typed.
        var suspendedDays = _viewModel.NewPower.ActiveUntil - _viewModel.NewPower.ActiveFrom;
        CalculatedSuspendDays.Hint = suspendedDays.Days.ToString();
    }

    private async void OpenPersonBottomSheet()
    {
        await PersonTypeBottomSheet.OpenBottomSheet();
    }

    private async void ClosePersonBottomSheet()
    {
        await PersonTypeBottomSheet.CloseBottomSheet();
    }

    private void ClearComisiionerValue()
    {
        CommisionerIdnp.Value = "";
    }

    private void DetailsEditor_OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        _viewModel.DetailsTextChanged(e.NewTextValue);
    }

    private void FromDatePicker_OnDateSelected(object? sender, DateChangedEventArgs e)
    {
        FromDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
        // NewDate is nullable, so Value throws when no date is given.
        _viewModel.From = e.NewDate.Value;

        // Until must now fall at least one day after the new From. The old To text and the count
        // are cleared and Continue is disabled until a To date is picked.
        ToDatePicker.MinimumDate = e.NewDate.Value.AddDays(1);
        ToDateSelector.Typed = "";
        CalculatedSuspendDays.Typed = "0";

        _viewModel.DateValid = false;
        _viewModel.ContinueEnabled = false;
    }

    private void ToDatePicker_OnDateSelected(object? sender, DateChangedEventArgs e)
    {
        ToDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");

        _viewModel.Until = e.NewDate.Value;
        // For example, From 1 March to Until 31 March gives 30.
        var suspendedDays = _viewModel.Until - _viewModel.From;
        CalculatedSuspendDays.Typed = suspendedDays.Days.ToString();

        _viewModel.DateValid = true;
        _viewModel.ContinueEnabled = _viewModel.IdnpValid;
    }

    /// <summary>
    /// Codes 1 to 4 select one month, six months, one year and three years. Any other value selects
    /// the custom button.
    /// </summary>
    private void CheckButtonByPeriod(int period)
    {
        switch (period)
        {
            case 1:
                RadioButtonOneMonth.IsChecked = true;
                break;
            case 2:
                RadioButtonSixMonth.IsChecked = true;
                break;
            case 3:
                RadioButtonOneYear.IsChecked = true;
                break;
            case 4:
                RadioButtonThreeYear.IsChecked = true;
                break;
            default:
                RadioButtonCustom.IsChecked = true;
                break;
        }
    }

    private void ClearCustomDates()
    {
        FromDateSelector.Typed = "";
        ToDateSelector.Typed = "";
        CalculatedSuspendDays.Typed = "0";
        _viewModel.DateValid = false;
        // Tomorrow is the minimum because a radio period always starts today.
        ToDatePicker.MinimumDate = DateTime.Today.AddDays(1);
    }

    private void RadioButton_OnCheckedChanged(object? sender, CheckedChangedEventArgs e)
    {
        // CheckedChanged also fires for the button being unchecked. Only the newly checked one
        // acts.
        if(!e.Value)
            return;
        
        if(sender is not RadioButton rb)
            return;

        var period = rb.Value;
        _viewModel.ShowCustomDateRange = false;
        ClearCustomDates();
        // ClearCustomDates sets DateValid to false, so this line must follow it.
        _viewModel.DateValid = true;
        _viewModel.ContinueEnabled = _viewModel.IdnpValid;

        var now = DateTime.Today;
        _viewModel.From = now;
        // AddMonths clamps to month end, so 31 August plus six months gives the last day of
        // February. An unknown value keeps Until while From becomes today.
        _viewModel.Until = period switch
        {
            "1" => now.AddMonths(1),
            "2" => now.AddMonths(6),
            "3" => now.AddYears(1),
            "4" => now.AddYears(3),
            _ => _viewModel.Until
        };
    }
    
    private void RadioButtonOtherPeriod_OnCheckedChanged(object? sender, CheckedChangedEventArgs e)
    {
        if(!e.Value)
            return;

        // The custom range is shown with Continue off until a To date is selected.
        _viewModel.ShowCustomDateRange = true;
        _viewModel.ContinueEnabled = false;
    }
}
