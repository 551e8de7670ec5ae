/*
 * Checks two rules behind the health jobs, each starting from Opened: the vaccine list follows the
 * child tapped last, and an unanswering register leaves the insurance status unknown and shows no
 * children.
 */
using ZALREVIA.EHealth.ViewModels;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.EHealth.EHealthJobsTests;

namespace ZALREVIA.Tests.EHealth;

/// <summary>
/// The rules the EHealth jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class EHealthRulesTests(BackendFixture backend)
{
    [Fact]
    public void TheVaccinesShownAreTheLastTappedChilds()
    {
        var app = Opened(backend, out _);
        app.Phone.Tap("Maria Popescu");
        app.Phone.Tap("Vaccinuri");
        app.Phone.Back();
        app.Phone.Tap("Maria Popescu");
        // Both children are tapped in turn after returning from the first child's list; the second
        // tap must decide which vaccines load next.
        app.Phone.Tap("Andrei Popescu");
        var screen = app.Phone.Tap("Vaccinuri");

        // Seven vaccines is the second child's count, against nine for the first child, and that
        // first list's date must be absent.
        Assert.Equal(7, app.Get<VaccinesViewModel>().Vaccines.Count);
        Assert.DoesNotContain("12.09.2016", screen);
    }

    [Fact]
    public void WithNoAnswerFromTheRegisterTheInsuranceStatusIsUnknown()
    {
        var app = Opened(backend, out _);
        app.Phone.Back();
        // Pointing the shared base path at a route the backend doesn't serve makes the register
        // calls fail, and the main page is then opened again.
        NetworkConstants.BasePath = backend.BaseUrl + "/nowhere";
        var screen = app.Phone.Go("MainEHealthPage");

        // With no answer, the page shows the unknown-status text instead of a status or any
        // children.
        Assert.Contains("Statutul asigurării nu este cunoscut", screen);
        Assert.DoesNotContain("Asigurat", screen);
        Assert.DoesNotContain("Maria Popescu", screen);
    }
}
