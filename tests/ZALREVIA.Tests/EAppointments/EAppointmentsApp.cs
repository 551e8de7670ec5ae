using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.EAppointments;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.EAppointments;

/// <summary>
/// The EAppointments part as the app joins it (AddSharedModule and AddEAppointmentsModule on a
/// MAUI builder, its routes and Core's colours), started on the phone stand-in with fresh storage
/// and the citizen signed in, against the backend stand-in.
/// </summary>
public sealed class EAppointmentsApp
{
    public PhoneHost Phone { get; }
    public Shell Shell => (Shell)Phone.Window.Page;

    public EAppointmentsApp(BackendFixture backend, bool signIn = true)
    {
        EAppointmentsShellRoutes.RegisterRoutes();
        Phone = Start<TestApp>(backend, builder => builder.AddEAppointmentsModule());
        if (signIn)
            Assert.True(Get<IAuthenticationService>().Authenticate().GetAwaiter().GetResult().Item1);
    }

    public T Get<T>() => Phone.MauiApp.Services.GetRequiredService<T>();

    public string Location => Shell.CurrentState.Location.ToString();

    /// <summary>
    /// The view model of the page on top.
    /// </summary>
    public T ViewModel<T>() where T : class => Shell.CurrentPage?.BindingContext as T;

    /// <summary>
    /// Runs on the phone's UI thread, as the app's own code does, and waits until the app is idle.
    /// </summary>
    public string Ui(Func<Task> action)
    {
        PhoneEssentials.Dispatcher.DispatchAsync(action).GetAwaiter().GetResult();
        PhoneEssentials.Dispatcher.WaitIdle(TimeSpan.FromSeconds(20));
        return Phone.Render();
    }

    /// <summary>
    /// The first working day from the given number of days on, other than the days left out and
    /// the holidays that the backend stand-in keeps (its seed's "holidays").
    /// </summary>
    public static DateTime Workday(int fromDays, params DayOfWeek[] leftOut)
    {
        var day = DateTime.Today.AddDays(fromDays);
        while (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday || leftOut.Contains(day.DayOfWeek)
               || new[] { "01-01", "01-07", "01-08", "03-08", "05-01", "05-09", "06-01", "08-27", "08-31", "12-25" }.Contains(day.ToString("MM-dd")))
            day = day.AddDays(1);
        return day;
    }

    /// <summary>
    /// What the phone printed (toasts, maps, calendar events) while the action ran.
    /// </summary>
    public static string Printed(Action action)
    {
        var before = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(before); }
        return printed.ToString();
    }

    class TestApp : Application
    {
        public TestApp() => AddCoreColors(Resources);

        protected override Window CreateWindow(IActivationState activationState)
        {
            var shell = new Shell();
            shell.Items.Add(new ShellContent { Route = "DashboardPage", ContentTemplate = new DataTemplate(typeof(ContentPage)) });
            return new Window(shell);
        }
    }
}
