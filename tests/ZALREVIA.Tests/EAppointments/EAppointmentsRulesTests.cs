/*
 * Checks three rules of the appointments part against the running backend: the hub asks for
 * sign-in before it loads anything, and both the citizen and the agency booking forms show the
 * server's refusal text through their snack callback. Each test builds its own EAppointmentsApp.
 * The booking tests fill a form view model directly with query attributes and user data, then run
 * its command inside app.Ui. Booking the same slot twice depends on the backend keeping the first
 * booking, so that the second attempt is refused.
 */
using System.Collections.ObjectModel;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Model.Asp;
using ZALREVIA.EAppointments.ViewModels;
using ZALREVIA.EAppointments.ViewModels.Asp;
using ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.EAppointments.EAppointmentsApp;

namespace ZALREVIA.Tests.EAppointments;

/// <summary>
/// The rules and error paths that the EAppointments jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class EAppointmentsRulesTests(BackendFixture backend)
{
    [Fact]
    public void TheHubOffersSignInFirstAndLoadsOnceSignedIn()
    {
        // signIn: false keeps the app unauthenticated, so the hub can only show its sign-in
        // description and has nothing loaded yet.
        var app = new EAppointmentsApp(backend, signIn: false);

        var hub = app.Phone.Go("EAppointmentsMainPage");
        Assert.Contains(Translations.ServiceAuthenticateDescription, hub);
        // Organisations stay empty until a sign-in succeeds, which is what the later tap changes.
        Assert.Empty(app.ViewModel<MainPageViewModel>().Organisations);

        // Tapping the Authentication button signs in and re-renders the hub, whose text then holds
        // a service name that only the loaded data provides.
        Assert.Contains("Serviciul Fiscal de Stat", app.Phone.Tap(Translations.Authentication));
        // Appointments filling up here shows that the tap both signed in and triggered the hub's
        // load.
        Assert.NotEmpty(app.ViewModel<MainPageViewModel>().Appointments);
    }

    [Fact]
    public void ABookingTheServerRefusesShowsItsReason()
    {
        var app = new EAppointmentsApp(backend);
        // The same day feeds the service's selected date and the expected refusal text, so the
        // dd.MM.yyyy formatting in the assertion always agrees with the slot that was sent.
        var day = Workday(3);
        // Holds the last snack message and stays null until a form reports one; each later
        // assertion reads whatever the latest attempt left here.
        string shown = null;
        // Asks for the form view model on each attempt and reapplies the same service, slot and
        // user data, so that only the name differs between attempts.
        CompleteUserDataViewModel Form(string name)
        {
            var form = app.Get<CompleteUserDataViewModel>();
            // Replacing ShowSnackMessage records the message in shown instead of displaying it,
            // which is how the server's reason becomes visible to the test.
            form.ShowSnackMessage = (_, message) => shown = message;
            var service = new ServiceModel { CalendarLocationId = "cl-301", SelectedSlot = "11:30", selectedDateTime = day };
            // Passes what navigation would hand the form: a collection with one service and a
            // citizen value of 0.
            form.ApplyQueryAttributes(new Dictionary<string, object> { ["services"] = new ObservableCollection<ServiceModel> { service }, ["citizen"] = 0 });
            form.UserInfo = new UserDataModel { Name = name, Idnp = "2001234567891", Email = "ion.popescu@example.md", Phone = "+37369123456", Address = "mun. Chișinău" };
            return form;
        }

        // A name of one word reaches the server, which asks for both names.
        app.Ui(() => Form("Ion").MakeAppointmentCommand.ExecuteAsync(null));
        // The server's text reaches the user unchanged, with no local rewording.
        Assert.Equal("Numele și prenumele sunt obligatorii.", shown);

        app.Ui(() => Form("Ion Popescu").MakeAppointmentCommand.ExecuteAsync(null));
        // A full two-word name succeeds and navigates to the success page rather than showing a
        // message.
        Assert.EndsWith("/AppointmentSuccessfulPage", app.Shell.CurrentState.Location.ToString());
        // The same slot on the same day is booked again. The first booking now holds it, so the
        // server refuses, and its message names the slot and the day.
        app.Ui(() => Form("Ion Popescu").MakeAppointmentCommand.ExecuteAsync(null));
        Assert.Equal($"Intervalul 11:30 din {day:dd.MM.yyyy} nu mai este disponibil.", shown);
    }

    [Fact]
    public void AnAgencyBookingOfATakenHourShowsTheServersReason()
    {
        var app = new EAppointmentsApp(backend);
        // A Friday is asked for here, so the agency slot falls on that weekday.
        var day = Workday(3, DayOfWeek.Friday);
        string shown = null;
        // Book repeats the whole agency flow each time: a new form, the same service, branch, date
        // and slot, and the same user data.
        void Book()
        {
            var form = app.Get<AspCompleteUserDataViewModel>();
            form.ShowSnackMessage = (_, message) => shown = message;
            // The model carries the service and branch ids, the calendar date as a yyyy-MM-dd
            // string, and the chosen hour.
            form.ApplyQueryAttributes(new Dictionary<string, object>
            {
                ["model"] = new AspService { PublicId = "asp-buletin", LocationBranche = new AspServiceBranches { PublicId = "asp-cahul" }, DateSelectedFromCalendar = $"{day:yyyy-MM-dd}", SelectedSlot = "10:00" }
            });
            // The name is sent all in lower case, which the success page later shows split and
            // capitalised.
            form.UserInfo = new UserDataModel { Name = "ion popescu", Idnp = "2001234567891", Email = "ion.popescu@example.md", Phone = "+37369123456", DateOfBirth = "1985-04-12" };
            app.Ui(() => form.MakeAppointmentCommand.ExecuteAsync(null));
        }

        Book();
        Assert.EndsWith("/AspAppointmentSuccessfulPage", app.Shell.CurrentState.Location.ToString());
        // The booked data is read from the success page's view model, that is, from what the
        // server returned.
        var booked = app.ViewModel<AspAppointmentSuccessfulViewModel>().AppointmentDataModel;
        Assert.Equal(("Ion", "Popescu"), (booked.FirstName, booked.LastName));
        Book();
        // The agency refusal has its own wording, distinct from the citizen one, but it also
        // embeds the hour and the day in dd.MM.yyyy form.
        Assert.Equal($"Ora 10:00 din {day:dd.MM.yyyy} nu mai este disponibilă.", shown);
    }
}
