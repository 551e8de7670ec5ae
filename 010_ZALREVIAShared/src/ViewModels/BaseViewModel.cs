using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.ViewModels;

/// <summary>
/// Base of every view model: the busy flag and title that pages bind.
/// </summary>
public partial class BaseViewModel : ObservableObject
{
    [ObservableProperty]
    private bool isBusy;

    [ObservableProperty]
    private string title;

    /// <summary>
    /// Runs the action with IsBusy set, and clears it whether or not the action throws.
    /// </summary>
    protected void RunIsBusyTask(Action action)
    {
        IsBusy = true;
        try
        {
            action();
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Runs the task with IsBusy set, and clears it whether or not the task throws.
    /// </summary>
    protected async Task RunIsBusyTaskAsync(Func<Task> task)
    {
        IsBusy = true;
        try
        {
            await task();
        }
        finally
        {
            IsBusy = false;
        }
    }
}
