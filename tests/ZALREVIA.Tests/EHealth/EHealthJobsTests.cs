/*
 * Drives the health part through its rendered screen text. Opened builds the app with the health
 * module, registers the three page routes, opens the main page, checks the sign-in prompt and taps
 * the sign-in button. It returns the app together with the screen text after sign-in. Each test
 * then taps visible texts, from a child's card to its vaccine list and one vaccine's details, and
 * asserts on the rendered text, the shell location or a view model's data.
 */
using ZALREVIA.EHealth;
using ZALREVIA.EHealth.Views;
using ZALREVIA.EHealth.ViewModels;
using ZALREVIA.Tests.Infrastructure;
using ZALREVIA.Tests.Shared;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.EHealth;

/// <summary>
/// One test a job of the EHealth part, on its pages as AddEHealthModule and its routes give them,
/// driven on the phone stand-in's screen.
/// </summary>
[Collection(BackendCollection.Name)]
public class EHealthJobsTests(BackendFixture backend)
{
    /// <summary>
    /// The health page opened and signed in from its sign-in sheet.
    /// </summary>
    internal static SharedApp Opened(BackendFixture backend, out string screen)
    {
        var app = new SharedApp(backend, builder => builder.AddEHealthModule());
        // Each route builds its page through the phone's service provider, so the page arrives
        // with the dependencies the module registered for it.
        Route("MainEHealthPage", () => (Page)app.Phone.Services.GetService(typeof(MainEHealthPage)));
        Route("VaccinesPage", () => (Page)app.Phone.Services.GetService(typeof(VaccinesPage)));
        Route("VaccineDetailsPage", () => (Page)app.Phone.Services.GetService(typeof(VaccineDetailsPage)));
        screen = app.Phone.Go("MainEHealthPage");
        // Before sign-in the main page shows only the prompt, so any data seen later must come
        // from the authenticated load.
        Assert.Contains("Pentru acest serviciu trebuie să vă autentificați.", screen);
        screen = app.Phone.Tap("<Autentificare>");
        return app;
    }

    [Fact]
    public void Job1_TheInsuranceStatusFamilyDoctorAndChildrenShowAfterSigningIn()
    {
        Opened(backend, out var screen);
        // Checks the holder's name, the family doctor, the clinic, the insurance status and both
        // children, all shown on one screen after sign-in.
        foreach (var text in new[] { "Ion Popescu", "Dr. Elena Rusu", "Centrul de Sănătate Botanica", "Asigurat", "Maria Popescu", "Andrei Popescu" })
            Assert.Contains(text, screen);
        // Both the opposite status text and the sign-in button text must be gone from the screen.
        Assert.DoesNotContain("Neasigurat", screen);
        Assert.DoesNotContain("Autentificare", screen);
    }

    [Fact]
    public void Job2_AChildsCardOpensAndLeadsToItsVaccines()
    {
        var app = Opened(backend, out _);
        // Tapping a child's name opens that child's card, with its own doctor and vaccination
        // status.
        var screen = app.Phone.Tap("Maria Popescu");
        Assert.Contains("Dr. Tatiana Lungu", screen);
        Assert.Contains("Vaccinat conform calendarului", screen);

        app.Phone.Tap("Vaccinuri");
        Assert.EndsWith("/VaccinesPage", app.Location);
        // That child's list holds nine vaccines, a count the rules tests compare against the other
        // child's list.
        Assert.Equal(9, app.Get<VaccinesViewModel>().Vaccines.Count);
    }

    [Fact]
    public void Job3_TheVaccinesListNewestFirstAndOneVaccinesDetails()
    {
        var app = Opened(backend, out _);
        app.Phone.Tap("Maria Popescu");
        var screen = app.Phone.Tap("Vaccinuri");
        // Comparing the positions of the two doses in the screen text shows that the later dose is
        // listed first.
        Assert.True(screen.IndexOf("Doza 2 20.09.2022") < screen.IndexOf("Doza 1 03.09.2015"));

        // A row is tapped by its full text, made of the vaccine name, the dose and the date,
        // because the same vaccine appears once for each dose.
        screen = app.Phone.Tap("Rujeolă, oreion, rubeolă (ROR) Doza 2 20.09.2022");
        Assert.EndsWith("/VaccineDetailsPage", app.Location);
        foreach (var text in new[] { "Priorix", "GSK", "VC-MP-06", "Centrul de Sănătate Buiucani" })
            Assert.Contains(text, screen);
    }
}
