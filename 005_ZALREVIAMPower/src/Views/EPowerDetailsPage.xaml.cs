/*
 * Code-behind for a page that shows one power's details and offers revoke, suspend and download
 * actions. The constructor binds the view model, gives it two callbacks that close the revoke and
 * suspend bottom sheets, and seeds the date pickers. OnAppearing lays out the action buttons
 * according to which actions the power allows. The suspend tap builds the suspension message and
 * caps both pickers at ActualValidTo before opening its sheet. Each date selection pushes the date
 * to the view model, asks it to re-check the suspend button, and narrows the other picker's range
 * so From never passes To.
 */
using System.CodeDom.Compiler;
using CommunityToolkit.Maui.Views;
using ZALREVIA.MPower.Models;
using ZALREVIA.MyData.Models;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Resources.Styles;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utils;
using ZALREVIA.Shared.Views;
using Newtonsoft.Json.Linq;
using VerticalScrollView = ZALREVIA.Payments.Components.VerticalScrollView;
using ZALREVIA.Payments.Components;
using Microsoft.Maui.Controls.Xaml;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace ZALREVIA.MPower.Views;

public partial class EPowerDetailsPage
{
    private readonly ViewModels.EPowerDetailsViewModel _viewModel;
    
    public EPowerDetailsPage(ViewModels.EPowerDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // These delegates let the view model close the sheets itself, for example after a submit.
        viewModel.CloseRevokeBottomSheet = CloseRevokeBottomSheet;
        viewModel.CloseSuspendBottomSheet = CloseSuspendBottomSheet;
        _viewModel = viewModel;

        // Neither picker allows dates before today. The To text starts at ActualValidTo and stays
        // null when that date is missing.
        FromDatePicker.MinimumDate = DateTime.Today;
        FromDateSelector.Typed = DateTime.Today.ToShortDateString();
        ToDateSelector.Typed = _viewModel.Power.ActualValidTo?.ToShortDateString();
        ToDatePicker.MinimumDate = DateTime.Today;
    }

    private void Copy_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(CopyButton);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // This hint starts as the power's ExpiresIn value and is replaced by the computed day
        // count once a To date is chosen.
        CalculatedSuspendDays.Hint = _viewModel.Power.ExpiresIn;
        // Columns are cleared first, so repeated appearances rebuild exactly two star columns
        // instead of adding more.
        ActionsGrid.ColumnDefinitions.Clear();
        ActionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ActionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var power = _viewModel.Power;
        
        // With no allowed action, Download spans three columns from column 0. With exactly one
        // allowed action, that action moves to column 0 and Download to column 1. When both are
        // allowed, nothing is moved here.
        if (power == null || (!power.CanRevoke && !power.CanSuspend))
        {
            ActionsGrid.SetColumn(DownloadButton, 0);
            ActionsGrid.SetColumn(DownloadText, 0);
            ActionsGrid.SetColumnSpan(DownloadText, 3);
            ActionsGrid.SetColumnSpan(DownloadButton, 3);
        }
        else if(!_viewModel.Power.CanRevoke || !_viewModel.Power.CanSuspend)
        {
            if (_viewModel.Power.CanRevoke == false)
            {
                ActionsGrid.SetColumn(SuspendButton, 0);
                ActionsGrid.SetColumn(SuspendText, 0);
                ActionsGrid.SetColumn(DownloadButton, 1);
                ActionsGrid.SetColumn(DownloadText, 1);
            }

            else if (_viewModel.Power.CanSuspend == false)
            {   
                ActionsGrid.SetColumn(RevokeButton, 0);
                ActionsGrid.SetColumn(RevokeText, 0);
                ActionsGrid.SetColumn(DownloadButton, 1);
                ActionsGrid.SetColumn(DownloadText, 1);
            }
        }
    }
    
    private async void RevokeIcon_OnTapped(object sender, TappedEventArgs e)
    {
        await RevokeBottomSheet.OpenBottomSheet();
    }

    private async void SuspendIcon_OnTapped(object sender, TappedEventArgs e)
    {
        // Days truncates partial days, so an ActualValidTo 10.5 days ahead gives "10". A null
        // ActualValidTo gives a null period.
        var duration = _viewModel.Power.ActualValidTo - DateTime.Now; 
        var powerPeriod = duration?.Days.ToString();
        _viewModel.SuspensionMessageText = string.Format(Translations.SuspensionPowerMessage, powerPeriod, DateTime.Now.ToDateTime(), _viewModel.Power.ActualValidTo?.ToDateTime());
        // The pickers get an upper bound only when the power has an end date.
        if (_viewModel.Power.ActualValidTo != null)
        {
            ToDatePicker.MaximumDate = (DateTime)_viewModel.Power.ActualValidTo;
            FromDatePicker.MaximumDate = (DateTime)_viewModel.Power.ActualValidTo;
        }
        await SuspendBottomSheet.OpenBottomSheet();
    }

    private void DownloadIcon_OnTapped(object sender, TappedEventArgs e)
    {
    }

    private void Close_Revoke_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(RevokeCloseButton);
        CloseRevokeBottomSheet();
    }
    
    /// <summary>
    /// This is async void, so callers such as the view model cannot await the sheet's closing.
    /// </summary>
    private async void CloseRevokeBottomSheet()
    {
        await RevokeBottomSheet.CloseBottomSheet();
    }
    
    private void RevokeEditor_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        _viewModel.RevokeTextChanged(e.NewTextValue);
    }
    
    private void SuspendEditor_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        _viewModel.SuspendTextChanged(e.NewTextValue);
    }
    
    private void SuspendClosed_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(SuspendCloseButton);
        CloseSuspendBottomSheet();
    }
    
    private async void CloseSuspendBottomSheet()
    {
        await SuspendBottomSheet.CloseBottomSheet();
    }

    private void FromDatePicker_OnDateSelected(object sender, DateChangedEventArgs e)
    {
        FromDateSelector.Typed = e.NewDate.Value.ToDateTime();
        _viewModel.SuspendFrom = e.NewDate.Value;
        _viewModel.TryEnableSuspendButton();
        // The To picker cannot go earlier than the chosen From date.
        ToDatePicker.MinimumDate = e.NewDate;
    }
    
    private void ToDatePicker_OnDateSelected(object sender, DateChangedEventArgs e)
    {
        ToDateSelector.Typed = e.NewDate.Value.ToDateTime();
        _viewModel.SuspendUntil = e.NewDate;
        _viewModel.TryEnableSuspendButton();
        // The From picker cannot go later than the chosen To date.
        FromDatePicker.MaximumDate = e.NewDate;
        // This is a plain difference, not an inclusive count: from the 3rd to the 10th gives 7.
        TimeSpan days = (ToDatePicker.Date - FromDatePicker.Date).Value; 
        CalculatedSuspendDays.Hint = days.Days.ToString();

    }
}
