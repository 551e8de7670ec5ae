/*
 * Asynchronous hooks that run when the app is created, stopped or resumed.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface ILifecycleService
{
    Task OnCreatedAsync();

    Task OnStoppedAsync();

    Task OnResumedAsync();
}
