/*
 * Wraps an action so that bursts of calls collapse into one: each call cancels the pending delay
 * and starts a new one, and only the last argument runs, on a thread-pool thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.Helper
{
    internal static class AsyncHelper
    {
        public static Action<T> Debounce<T>(this Action<T> func, int milliseconds = 300)
        {
            CancellationTokenSource cancelTokenSource = null;
            return new Action<T>(arg =>
            {
                // One token source is shared by every call; with calls at 0 and 100 ms and the
                // default 300, only the second runs, near 400 ms.
                cancelTokenSource?.Cancel();
                cancelTokenSource = new CancellationTokenSource();

                Task.Delay(milliseconds, cancelTokenSource.Token)
                    .ContinueWith(t =>
                    {
                        if (t.IsCompletedSuccessfully)
                        {
                            func(arg);
                        }
                    }, TaskScheduler.Default);
            });
        }
    }
}
