namespace ZALREVIA.Profile.Views;

using ZALREVIA.Shared.Behaviors;
using ZALREVIA.Profile.ViewModels;
using ZALREVIA.Shared.Components.Base;
using Microsoft.Maui.Platform;

public partial class ReportProblemPage : ContentPage
{
    public ReportProblemPage(ReportProblemPageViewModel viewModel)
    {
        // Set before InitializeComponent so the XAML bindings resolve against the view model when
        // first created.
        BindingContext = viewModel;
        
        InitializeComponent();
    }
}
