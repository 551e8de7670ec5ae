/*
 * Drives the second step of creating a power from the page side: it binds its view model and hands
 * it delegates so the view model can open or close the person-type sheet and clear the ID field.
 * Each time the page appears it installs a check on the ID input that sets whether Continue is
 * enabled. An ID whose kind does not fit the selected person type, or one equal to the user's own
 * ID, shows an error and disables Continue; otherwise a valid value is copied into the view model.
 */
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Maui.Controls;

namespace ZALREVIA.MPower.Views;

public partial class NewPowerStep2Page : ContentPage
{
    private readonly NewPowerStep2ViewModel _viewModel;
    public NewPowerStep2Page(NewPowerStep2ViewModel viewModel)
    {
        InitializeComponent();
        
        BindingContext=_viewModel=viewModel;

        // These delegates let the view model act on the sheets and the input without holding
        // references to the controls.
        viewModel.OpenPersonTypeBottomSheet = OpenPersonBottomSheet;
        viewModel.ClosePersonTypeBottomSheet = ClosePersonBottomSheet;
        viewModel.ClearCustomerIdnxValue = ClearCustomerIdnxValue;

        MySearchView.Outline();
        MySearchView.ShoudOutline = true;
    }

    private void ClearCustomerIdnxValue()
    {
        CommisionerIdnp.Value = "";
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Plain assignment replaces any earlier callback, so appearing again does not stack
        // handlers.
        CommisionerIdnp.ListenerTextChangedIsValidated = isValid =>
        {
            // This first comparison keeps spaces, so a spaced copy of the user's ID can pass here;
            // the check below strips spaces and catches it.
            _viewModel.EnableContinue = isValid && CommisionerIdnp.Value != _viewModel.UserIdnp;

            if (CommisionerIdnp.Value.Replace(" ", "").IsIdno() &&
                _viewModel.PersonSelected == PersonTypeEnum.Individual)
            {
                CommisionerIdnp.ShowError(Translations.IdnpNotValid);
                _viewModel.EnableContinue = false;
                return;
            }

            if (CommisionerIdnp.Value.Replace(" ", "").IsIdnp() &&
                _viewModel.PersonSelected == PersonTypeEnum.Legal)
            {
                CommisionerIdnp.ShowError(Translations.IdnoNotValid);
                _viewModel.EnableContinue = false;
                return;
            }

            if (isValid)
            {
                // Spaces are removed on both sides, so "12 34" and "1234" count as the same ID.
                if (string.Equals(_viewModel.UserIdnp.Replace(" ", ""),
                        CommisionerIdnp.Value.Replace(" ", "")))
                {
                    CommisionerIdnp.ShowError(Translations.CannotCreatePowerYourself);
                    _viewModel.EnableContinue = false;
                    return;
                }

                // Only an accepted value reaches the view model; a rejected entry leaves the
                // previous value in place.
                _viewModel.CommisionerIdnp = CommisionerIdnp.Value;
            }
        };
    }

    private async void CloseEdit_OnTapped(object sender, TappedEventArgs e)
    {
        await EditBottomSheet.CloseBottomSheet();
    }

    private async void Edit_OnTapped(object sender, TappedEventArgs e)
    {
        await EditBottomSheet.OpenBottomSheet(null);
    }
    
    private async void OpenPersonBottomSheet()
    {
        await PersonTypeBottomSheet.OpenBottomSheet(null);
    }
    
    private async void ClosePersonBottomSheet()
    {
        await PersonTypeBottomSheet.CloseBottomSheet();
    }
}
