/*
 * Stream of scanner data: publish it, observe it, or subscribe once.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IScannerEvents
{
    public IObservable<string> Scanner { get; }

    public void Publish(string data);

    public void SubscribeOnce(Action<string> onNext);
}
