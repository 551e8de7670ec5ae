/*
 * Checks that My Requests, for a signed-out user, opens the sign-in sheet instead of navigating,
 * and that signing in closes it and then goes on to the requests page.
 */
using ZALREVIA.PublicServices.ViewModels;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.PublicServices;

/// <summary>
/// The rules the PublicServices jobs rest on.
/// </summary>
[Collection(BackendCollection.Name)]
public class PublicServicesRulesTests(BackendFixture backend)
{
    [Fact]
    public async Task MyRequestsAskASignedOutUserToSignInAndOpenAfterwards()
    {
        var app = PublicServicesJobsTests.App(backend);
        var vm = app.Get<PublicServicesMainViewModel>();
        // The sheet callbacks only record their state in this string, so the test can see which
        // one ran.
        var sheet = "closed";
        vm.OpenAuthBottomSheet = () => sheet = "open";
        vm.CloseAuthBottomSheet = () => sheet = "closed";

        await Ui(async () =>
        {
            await vm.MyRequestsCommand.ExecuteAsync(null);
            Assert.Equal("open", sheet);
            Assert.DoesNotContain("MyRequestsPage", app.Location);

            await vm.AuthenticateCommand.ExecuteAsync(null);
            Assert.Equal("closed", sheet);
            Assert.EndsWith("/MyRequestsPage", app.Location);
        });
    }
}
