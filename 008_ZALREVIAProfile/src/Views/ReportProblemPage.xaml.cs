/*
 * Code-behind for a problem-report page that links the UI to its view model through delegates. The
 * view model calls back to open or close the type-list bottom sheet and to show a snack message.
 * Editor text and focus events flow the other way, into the view model. Dismissing the snack
 * closes the view model.
 */
using ZALREVIA.Shared.Behaviors;
using ZALREVIA.Profile.ViewModels;
using ZALREVIA.Shared.Components.Base;
using Microsoft.Maui.Platform;

namespace ZALREVIA.Profile.Views;

public partial class ReportProblemPage : ContentPage
{
    private readonly ReportProblemViewModel _viewModel;

    public ReportProblemPage(ReportProblemViewModel viewModel)
    {
        // Set before InitializeComponent, so XAML bindings resolve against the view model while
        // the page is built.
        BindingContext = viewModel;

        InitializeComponent();
        _viewModel = viewModel;
        _viewModel.OpenTypeListDialog = OpenTypeListBottomSheet;
        _viewModel.CloseTypeListDialog = CloseTypeListBottomSheet;
        _viewModel.ShowSnackMessage = ShowSnackMessage;

        BottomSnack.Dismissed = () => { _viewModel.Close(); };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.OnAppearing();
        // Clearing a non-empty editor raises TextChanged, which also resets the view model's
        // description and rechecks the button.
        EditorDescription.Text = "";
    }

    private async void ShowSnackMessage(bool result, string message)
    {
        // Shows the snack for 2000 ms; being async void, callers cannot await it.
        await BottomSnack.ShowSnackMessage(result, message, 2000);
    }

    private async void OpenTypeListBottomSheet()
    {
        await TypeListBottomSheet.OpenBottomSheet();
    }

    private async void CloseTypeListBottomSheet()
    {
        await TypeListBottomSheet.CloseBottomSheet();
    }

    private void Editor_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Stored first so CheckClickableButton sees the current text.
        _viewModel.textDescriptionProblem = e.NewTextValue;
        _viewModel.CheckClickableButton();
    }

    private void EditorDescription_OnUnfocused(object sender, FocusEventArgs e)
    {
        _viewModel.DescriptionOnUnFocused();
    }

    private void EditorDescription_OnFocused(object sender, FocusEventArgs e)
    {
        _viewModel.DescriptionOnFocused();
    }
}
