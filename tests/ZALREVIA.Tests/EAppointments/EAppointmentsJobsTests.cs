/*
 * Walks the EAppointments module through its pages on the phone host against the backend fixture,
 * with each test building a fresh signed-in EAppointmentsApp. Most steps tap rendered text, while
 * calendar days are chosen by running the view model's DateTappedCommand on the UI thread through
 * app.Ui. Printed captures the toast, map and calendar lines the phone writes. Booking days come
 * from Workday so they fall on working days, and the expected names, hours and statuses come from
 * the backend's seeded data.
 */
using System.Text.RegularExpressions;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.EAppointments.ViewModels;
using ZALREVIA.EAppointments.ViewModels.Asp;
using ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.EAppointments.EAppointmentsApp;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.EAppointments;

/// <summary>
/// One test a job of the EAppointments part, through its pages and view models on the phone
/// stand-in, against the backend stand-in.
/// </summary>
[Collection(BackendCollection.Name)]
public class EAppointmentsJobsTests(BackendFixture backend)
{
    [Fact]
    public void Job1_TheTileOpensTheHubWhereAnInstitutionLeadsToItsLocationsAndTheirServices()
    {
        var app = new EAppointmentsApp(backend);
        // Every registered dashboard loader adds its items, and the single EAppointments tile is
        // picked by its translated title.
        foreach (var loader in app.Get<IEnumerable<IDashboardItemsLoader>>())
            loader.AddDashboardItems();
        var tile = app.Get<IDashboardItemsContainer>().DashboardItems.Single(i => i.NameTranslation == Translations.EAppointmentsModuleTitle);

        // The tile's command runs on the UI thread. Tapping the institution then lists its
        // locations, and tapping one location opens its details with its services.
        app.Ui(async () => tile.GoToCommand.Execute(null));
        var locations = app.Phone.Tap("Casa Națională de Asigurări Sociale");
        var details = app.Phone.Tap("Casa Teritorială de Asigurări Sociale Centru");

        // Locations of the chosen institution are listed, while a directorate belonging to another
        // institution is not.
        Assert.Contains("Casa Teritorială de Asigurări Sociale Bălți", locations);
        Assert.DoesNotContain("Direcția deservire fiscală", locations);
        Assert.Equal("//DashboardPage/EAppointmentsMainPage/OrganisationDetailsPage", app.Location);
        Assert.Contains("Consultații privind stabilirea pensiei", details);
        Assert.Contains("Depunerea cererii pentru indemnizația de maternitate", details);
    }

    [Fact]
    public void Job2_MyAppointmentsListTheCitizensBookingsWithTheInstitutionsAndTheAgency()
    {
        var app = new EAppointmentsApp(backend);
        app.Phone.Go("EAppointmentsMainPage");

        var mine = app.Phone.Tap(Translations.MyAppointments);

        // Another citizen's booking of the same slot and another citizen's agency booking stay out.
        Assert.Single(Regex.Matches(mine, "Consultații privind stabilirea pensiei Casa Teritorială de Asigurări Sociale Centru 10:00 - 10:20 [^\n]* Confirmată"));
        Assert.Contains("Eliberarea certificatului privind lipsa restanțelor", mine);
        Assert.Contains("Eliberarea pașaportului Centrul multifuncțional Chișinău 10:30 - 10:45", mine);
        Assert.DoesNotContain("Preschimbarea permisului", mine);
    }

    [Fact]
    public async Task Job3_AnAppointmentsAddressIsCopiedAndMappedItIsAddedToTheCalendarAndCancelled()
    {
        const string address = "mun. Chișinău, str. Constantin Tănase 9";
        var app = new EAppointmentsApp(backend);
        app.Phone.Go("EAppointmentsMainPage");
        app.Phone.Tap(Translations.MyAppointments);
        // The booking is opened from My appointments by tapping its service name.
        app.Phone.Tap("Înregistrarea echipamentului de casă și de control");

        // Tapping the address copies it, with a clipboard write and a toast; ShowLocation prints a
        // map open and AddToCalendar prints a calendar entry, and all three are captured from the
        // console.
        var printed = Printed(() =>
        {
            app.Phone.Tap(address);
            app.Phone.Tap(Translations.ShowLocation);
            app.Phone.Tap(Translations.AddToCalendar);
        });
        // Cancel returns to the main page, where the booking stays listed as cancelled and no
        // longer offers Cancel when opened again.
        var list = app.Phone.Tap(Translations.Cancel);

        Assert.Equal(address, await Clipboard.Default.GetTextAsync());
        Assert.Contains($"[toast] {Translations.Copied}!", printed);
        Assert.Contains("[open] map  " + address, printed);
        // The calendar line carries the booking's seeded day, eight days from today, and its hour.
        Assert.Contains($"[calendar] Direcția deservire fiscală Chișinău | {DateTime.Today.AddDays(8):yyyy-MM-dd} 13:30", printed);
        Assert.Equal("//DashboardPage/EAppointmentsMainPage", app.Location);
        Assert.Matches("Înregistrarea echipamentului de casă și de control [^\n]* Anulată", list);
        Assert.DoesNotContain(Translations.Cancel, app.Phone.Tap("Înregistrarea echipamentului de casă și de control"));
    }

    [Fact]
    public async Task Job4_ServicesAreBookedAtALocationInFourStepsAndAnEmptyRequiredFieldIsRefused()
    {
        var app = new EAppointmentsApp(backend);
        // Workday(2, Friday) starts two days on and skips weekends, Fridays and the listed
        // holidays; run on a Wednesday, +2 lands on a Friday, which is skipped along with the
        // weekend, giving Monday.
        var day = Workday(2, DayOfWeek.Friday);
        app.Phone.Go("EAppointmentsMainPage");
        app.Phone.Tap("Casa Națională de Asigurări Sociale");
        app.Phone.Tap("Casa Teritorială de Asigurări Sociale Centru");
        app.Phone.Tap(Translations.MakeAppointment);
        app.Phone.Tap(Translations.ForeignCitizen);
        // Continue stays off until a service is ticked.
        Assert.False(app.ViewModel<CitizenSelectViewModel>().ContinueEnabled);
        app.Phone.Tap("Consultații privind stabilirea pensiei");
        app.Phone.Tap("Depunerea cererii pentru indemnizația de maternitate");
        app.Phone.Tap(Translations.Continue);

        var dates = app.ViewModel<SelectDateForServiceViewModel>();
        // The loop runs once for each of the two chosen services (the string only counts them):
        // open the date picker, tap the day through the view model, then confirm.
        foreach (var _ in "12")
        {
            app.Phone.Tap(Translations.Date);
            app.Ui(async () => dates.DateTappedCommand.Execute(day));
            app.Phone.Tap(Translations.Confirm);
        }
        app.Phone.Tap("09:00");
        // 09:00 is taken by the first service; picking the same hour for the second raises the
        // same-time toast, so the second service gets 09:30.
        Assert.Contains("[toast] " + Translations.CannotSheduleSameTime, Printed(() => app.Phone.Tap("09:00")));
        app.Phone.Tap("09:30");
        app.Phone.Tap(Translations.Continue);

        var form = app.ViewModel<CompleteUserDataViewModel>();
        app.Phone.Type(Translations.PassportNumber, "AB1234567");
        // With the residence address still empty, the booking is refused and the page stays.
        app.Phone.Tap(Translations.MakeAppointment);
        Assert.False(form.MakeAppointmentEnabled);
        Assert.EndsWith("/CompleteUserDataPage", app.Location);
        app.Phone.Type(Translations.ResidenceAddress, "mun. Chișinău, str. Mihai Eminescu 10");
        var success = app.Phone.Tap(Translations.MakeAppointment);

        Assert.EndsWith("/AppointmentSuccessfulPage", app.Location);
        Assert.Contains($"{Translations.Code}: {app.ViewModel<AppointmentSuccessfulViewModel>().UserCode}", success);
        app.Phone.Tap(Translations.MyAppointments);
        // Until waits for the main page to leave its first section before the list is rendered.
        await Until(() => app.ViewModel<MainPageViewModel>()?.IsFirstSection == false);
        var mine = app.Phone.Render();
        // Each row shows its own duration on the chosen day: 20 minutes from 09:00 and 30 minutes
        // from 09:30.
        Assert.Matches($"Consultații privind stabilirea pensiei [^\n]* 09:00 - 09:20 • {day:dd} [^\n]* Confirmată", mine);
        Assert.Matches($"Depunerea cererii pentru indemnizația de maternitate [^\n]* 09:30 - 10:00 • {day:dd} [^\n]* Confirmată", mine);

        // The slot booked is no longer free where one person a slot is allowed, and stays free
        // where two are.
        var again = app.Get<SelectDateForServiceViewModel>();
        // A fresh view model from the container is driven without its page: both UI callbacks are
        // replaced with no-ops, and the services carry only their calendar location ids through
        // ApplyQueryAttributes.
        again.PopulateServiceList = _ => { };
        again.OpenCustomCalendar = _ => { };
        var (pension, maternity) = (new ServiceModel { CalendarLocationId = "cl-101" }, new ServiceModel { CalendarLocationId = "cl-102" });
        app.Ui(async () => again.ApplyQueryAttributes(new Dictionary<string, object> { ["services"] = new List<ServiceModel> { pension, maternity } }));
        app.Ui(async () =>
        {
            foreach (var service in new[] { pension, maternity })
            {
                // Opening each service's calendar and tapping the day fills that service's
                // SlotsFree from the backend.
                again.OpenCalendarCommand.Execute(service);
                again.DateTappedCommand.Execute(day);
            }
        });
        // The pension location takes two people per slot, so 09:00 stays free after one booking.
        // The maternity location takes one, so 09:30 is gone while 10:00, the end of that booking,
        // is still free.
        Assert.Contains("09:00", pension.SlotsFree.Select(s => s.Name));
        Assert.DoesNotContain("09:30", maternity.SlotsFree.Select(s => s.Name));
        Assert.Contains("10:00", maternity.SlotsFree.Select(s => s.Name));
    }

    [Fact]
    public async Task Job5_AnAgencyAppointmentIsBookedInFourStepsTakesItsHourAndIsCancelled()
    {
        var app = new EAppointmentsApp(backend);
        var day = Workday(2);
        app.Phone.Go("EAppointmentsMainPage");
        app.Phone.Tap(Translations.PublicServicesAgency);
        app.Phone.Tap("Documentarea populației");
        app.Phone.Tap("Eliberarea buletinului de identitate");
        // Continue stays off until a centre is chosen; one additional person is then picked from
        // the list.
        Assert.False(app.ViewModel<AspServiceOptionsViewModel>().ContinueEnabled);
        app.Phone.Tap("Centrul multifuncțional Bălți");
        app.Phone.Pick("Persoane suplimentare", "1");
        app.Phone.Tap(Translations.Continue);

        var slots = app.ViewModel<SelectAspSlotViewModel>();
        app.Phone.Tap(Translations.Date);
        app.Ui(async () => slots.DateTappedCommand.Execute(day));
        app.Phone.Tap(Translations.Confirm);
        app.Phone.Tap("08:30");
        // Tapping the next working day after the chosen one clears the hour, so the day is tapped
        // again and 08:30 is picked again before continuing.
        app.Ui(async () => slots.DateTappedCommand.Execute(Workday((day - DateTime.Today).Days + 1)));
        Assert.False(slots.ContinueEnabled); // another day drops the hour picked
        app.Ui(async () => slots.DateTappedCommand.Execute(day));
        app.Phone.Tap("08:30");
        app.Phone.Tap(Translations.Continue);
        // The first MakeAppointment tap leads to the personal-data page, where the field labelled
        // 2 gets a full name of three words and the date picker a birth date.
        app.Phone.Tap(Translations.MakeAppointment);
        Assert.EndsWith("/AspCompleteUserDataPage", app.Location);
        app.Phone.Type("2", "Ana Maria Popescu");
        app.Phone.Pick("date", "1985-04-12");
        var success = app.Phone.Tap(Translations.MakeAppointment);

        var booking = app.ViewModel<AspAppointmentSuccessfulViewModel>().AppointmentDataModel;
        Assert.Equal(("Ana", "Popescu"), (booking.FirstName, booking.LastName)); // a middle name keeps the surname
        Assert.Contains(booking.BookingRef, success);
        // The stored end is half an hour after the 08:30 start that was picked.
        Assert.Equal($"{day:yyyy-MM-dd}T09:00:00", booking.End);
        Assert.Contains($"[calendar] Eliberarea buletinului de identitate | {day:yyyy-MM-dd} 08:30", Printed(() => app.Phone.Tap(Translations.AddToCalendar)));
        // The backend is queried directly for the branch's free hours that day, and 08:30 is no
        // longer among them.
        var hours = await new AspApiService().GetBrancheHours($"{day:yyyy-MM-dd}", "asp-balti", "asp-buletin", 0);
        Assert.DoesNotContain("08:30", hours.data.Select(h => h.Time));

        app.Phone.Tap(Translations.MyAppointments);
        await Until(() => app.ViewModel<MainPageViewModel>()?.IsFirstSection == false);
        app.Phone.Render();
        app.Phone.Tap("Eliberarea buletinului de identitate Centrul multifuncțional Bălți");
        // Unlike the institution booking in Job3, a cancelled agency booking drops out of the
        // list.
        var list = app.Phone.Tap(Translations.Cancel);

        Assert.Equal("//DashboardPage/EAppointmentsMainPage", app.Location);
        Assert.DoesNotContain("Eliberarea buletinului de identitate Centrul multifuncțional Bălți", list);
    }
}
