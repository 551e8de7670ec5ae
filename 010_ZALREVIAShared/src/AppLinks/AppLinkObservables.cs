/*
 * Publishing stores the link in AppLinkContainer first and then pushes it to current subscribers
 * of the shared subject, so code that reads the container later still finds it.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace ZALREVIA.Shared.AppLinks;

public static class AppLinkObservables
{
    public static void Publish(string link)
    {
        AppLinkContainer.EnqueueLink(link);
        _subject?.OnNext(link);
    }

    public static IObservable<string> AppLinkObservable => _subject.AsObservable();
    private static Subject<string> _subject = new();
}
