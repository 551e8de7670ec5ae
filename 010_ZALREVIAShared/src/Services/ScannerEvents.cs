using System.Reactive.Linq;
using System.Reactive.Subjects;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// Hands each scanned text to the current listeners.
/// </summary>
public class ScannerEvents : IScannerEvents
{
    private readonly Subject<string> _subject = new();

    public IObservable<string> Scanner => _subject.AsObservable();

    public void Publish(string data) => _subject.OnNext(data);

    public void SubscribeOnce(Action<string> onNext) => Scanner.Take(1).Subscribe(onNext);
}
