// Stand-in for the phone's UI thread: one thread with its own SynchronizationContext, MAUI's dispatcher and timers over it.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace ZALREVIA.Phone;

public sealed class PhoneDispatcher : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;
    int busy;

    /// <summary>What crashed on the UI thread (the phone prints it and goes on).</summary>
    public static readonly List<Exception> Crashes = new();

    public PhoneDispatcher()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "phone UI" };
        thread.Start();
        HttpWatch.Start();
    }

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var action in queue.GetConsumingEnumerable())
        {
            // An exception thrown by a queued action is kept and logged, and the loop goes on to
            // the next action. On Android, an unhandled exception on the main thread ends the app.
            try { action(); }
            catch (Exception e)
            {
                lock (Crashes) Crashes.Add(e);
                Console.Error.WriteLine("[crash] " + e);
            }
            finally { Interlocked.Decrement(ref busy); }
        }
    }

    public bool IsUiThread => Thread.CurrentThread == thread;

    /// <summary>True when the UI thread has nothing queued and no HTTP call is on its way.</summary>
    public bool IsIdle => Volatile.Read(ref busy) == 0 && HttpWatch.InFlight == 0;

    /// <summary>Waits until the app stays idle for a moment, at most <paramref name="limit"/>; false on time out.</summary>
    public bool WaitIdle(TimeSpan limit)
    {
        var clock = Stopwatch.StartNew();
        for (int quiet = 0; quiet < 20; quiet = IsIdle ? quiet + 1 : 0)
        {
            if (clock.Elapsed > limit) return false;
            Thread.Sleep(15);
        }
        return true;
    }

    /// <summary>Runs <paramref name="func"/> on the UI thread and waits for its result.</summary>
    public T Invoke<T>(Func<T> func)
    {
        if (IsUiThread) return func();
        var done = new TaskCompletionSource<T>();
        Dispatch(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
        return done.Task.GetAwaiter().GetResult();
    }

    public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));
    public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
    public override SynchronizationContext CreateCopy() => this;

    /// <summary>
    /// This gives the same dispatcher on every thread. MAUI on Android gives null on a thread that
    /// is not running the main looper.
    /// </summary>
    IDispatcher IDispatcherProvider.GetForCurrentThread() => this;

    public bool IsDispatchRequired => !IsUiThread;

    public bool Dispatch(Action action)
    {
        Interlocked.Increment(ref busy);
        queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    sealed class Timer(PhoneDispatcher dispatcher) : IDispatcherTimer
    {
        static readonly HashSet<Timer> running = new();
        System.Threading.Timer timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            var period = Interval <= TimeSpan.Zero ? TimeSpan.FromMilliseconds(1) : Interval;
            timer = new System.Threading.Timer(_ => dispatcher.Dispatch(Fire), null, period, IsRepeating ? period : Timeout.InfiniteTimeSpan);
            lock (running) running.Add(this);
        }

        void Fire()
        {
            if (timer == null) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
            lock (running) running.Remove(this);
        }
    }
}

/// <summary>Counts the app's HTTP calls on their way, through the runtime's HTTP diagnostics.</summary>
static class HttpWatch
{
    static int inFlight;
    public static int InFlight => Volatile.Read(ref inFlight);

    public static void Start() => DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
    {
        if (listener.Name == "HttpHandlerDiagnosticListener")
            listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref inFlight);
            }), (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
    }));

    sealed class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
