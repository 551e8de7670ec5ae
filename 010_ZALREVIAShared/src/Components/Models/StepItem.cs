using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.Components.Models;

/// <summary>
/// One step of a StepBar.
/// </summary>
public partial class StepItem : ObservableObject
{
    [ObservableProperty]
    private int stepNumber;

    [ObservableProperty]
    private bool isSelected;
}
