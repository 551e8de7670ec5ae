/*
 * Puts Shell navigation, modal pushes of DI-built pages, native alerts and toolkit popups behind
 * one injectable service. Every call goes through Shell.Current, so each one needs a running
 * Shell. Back navigation builds relative routes from ".." segments, modal pages are resolved from
 * the service provider, and every popup goes through ShowPopupAsync, which applies the outside-tap
 * setting before showing it.
 */
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using ZALREVIA.Shared.Components;
using ZALREVIA.Shared.Components.Enums;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Views.Popups;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// Navigation over Shell: routes, the modal stack, the app's popups and the native alerts.
/// </summary>
public class NavigationService : INavigationService
{
    /// <summary>
    /// Used only to resolve page types for the two PushModalAsync overloads.
    /// </summary>
    private readonly IServiceProvider _services;

    public NavigationService(IServiceProvider services)
    {
        _services = services;
    }

    public Uri CurrentLocation => Shell.Current.CurrentState.Location;

    /// <summary>
    /// Moves to the route relative to the parent of the current page; for example, route "Details"
    /// becomes "../Details".
    /// </summary>
    public Task GoBackAndUpAsync(string route, bool animate = true) => Shell.Current.GoToAsync($"../{route}", animate);

    /// <summary>
    /// For example, levels 2 becomes the route "../.."; see BackRoute.
    /// </summary>
    public Task GoBackAsync(int levels = 1, bool animate = true) => Shell.Current.GoToAsync(BackRoute(levels), animate);

    /// <summary>
    /// The query parameters reach the page that becomes current after going back.
    /// </summary>
    public Task GoBackAsync(Dictionary<string, object> queryParameters, int levels = 1, bool animate = true) =>
        Shell.Current.GoToAsync(BackRoute(levels), animate, queryParameters);

    public Task GoToAsync(string route, bool animate = true) => Shell.Current.GoToAsync(route, animate);

    public Task GoToAsync(string route, Dictionary<string, object> queryParameters, bool animate = true) =>
        Shell.Current.GoToAsync(route, animate, queryParameters);

    /// <summary>
    /// Pops the current navigation stack to its root, exactly like PopToRootAsync below.
    /// </summary>
    public Task GoToRootAsync(bool animate = true) => Shell.Current.Navigation.PopToRootAsync(animate);

    public Task OpenNativeAlertAsync(string title, string message, string cancel, FlowDirection flowDirection = FlowDirection.MatchParent) =>
        Shell.Current.DisplayAlertAsync(title, message, cancel, flowDirection);

    /// <summary>
    /// Shows "OK" as the only button.
    /// </summary>
    public Task OpenNativeAlertAsync(string title, string message, FlowDirection flowDirection = FlowDirection.MatchParent) =>
        OpenNativeAlertAsync(title, message, "OK", flowDirection);

    public Task<bool> ConfirmAsync(string title, string message, string accept, string cancel, FlowDirection flowDirection = FlowDirection.MatchParent) =>
        Shell.Current.DisplayAlertAsync(title, message, accept, cancel, flowDirection);

    /// <summary>
    /// The page comes from DI; a view model implementing IModalQueryAttributable gets the query.
    /// </summary>
    public async Task PushModalAsync<TView>(Dictionary<string, object> query, bool animated = true) where TView : Page
    {
        // The query is applied before the push, so the view model already has it when the page
        // appears. GetRequiredService throws when TView is not registered.
        var page = _services.GetRequiredService<TView>();
        (page.BindingContext as IModalQueryAttributable)?.ApplyQueryAttributes(query);
        await Shell.Current.Navigation.PushModalAsync(page, animated);
    }

    public Task PushModalAsync<TView>(bool animated = true) where TView : Page =>
        Shell.Current.Navigation.PushModalAsync(_services.GetRequiredService<TView>(), animated);

    public Task PopModalAsync(bool animated = true) => Shell.Current.Navigation.PopModalAsync(animated);

    public Task PopToRootAsync(bool animated = true) => Shell.Current.Navigation.PopToRootAsync(animated);

    public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
        Shell.Current.DisplayActionSheetAsync(title, cancel, destruction, buttons);

    public Task OpenAlertPopupAsync(string zallelioIcon, string message, string close) =>
        ShowPopupAsync(new AlertPopup(zallelioIcon, message, close), true);

    /// <summary>
    /// The answer counts as accepted only when the popup returns the boxed bool true. A tap
    /// outside, a null result or any other value gives false.
    /// </summary>
    public async Task<bool> OpenConfirmationPopupAsync(string zallelioIcon, string title, string accept, string cancel, string moreInfo = null) =>
        await ShowPopupAsync(new SimpleConfirmationPopup(title, accept, cancel, false, moreInfo), true) is true;

    public async Task<bool> OpenSimpleConfirmationPopupAsync(string title, string positiveText, string negativeText, bool isRed = false, string message = "", bool dismissOutside = true) =>
        await ShowPopupAsync(new SimpleConfirmationPopup(title, positiveText, negativeText, isRed, message), dismissOutside) is true;

    /// <summary>
    /// Returns true once the popup closes, whatever the popup's result.
    /// </summary>
    public async Task<bool> OpenInformationPopupAsync(string title, string message, string buttontext = "OK", bool dismissOutside = true)
    {
        await ShowPopupAsync(new InformativePopup(title, message, buttontext), dismissOutside);
        return true;
    }

    public Task PushPageInstance(ContentPage page, bool animate = true) => Shell.Current.Navigation.PushAsync(page, animate);

    /// <summary>
    /// The result is cast with "as", so a dismissal or any result that is not the expected list
    /// gives null.
    /// </summary>
    public async Task<List<Dictionary<InputModalVariation, object>>> OpenInputModalMessageAsync(string title, List<Dictionary<InputModalVariation, object>> views, string positiveButton = "OK", string negativeButton = "",
        ModalVariation modalVariation = ModalVariation.Single, ModalStyle modalStyle = ModalStyle.Regular, bool isBackDirection = false, bool dismissOnTapOutside = true) =>
        await ShowPopupAsync(new InputModal(title, views, positiveButton, negativeButton, modalVariation, modalStyle, isBackDirection), dismissOnTapOutside) as List<Dictionary<InputModalVariation, object>>;

    /// <summary>
    /// Joins the given number of ".." segments with "/": 1 gives "..", 3 gives "../../..", and 0
    /// gives an empty route.
    /// </summary>
    private static string BackRoute(int levels) => string.Join("/", Enumerable.Repeat("..", levels));

    private static Task<object> ShowPopupAsync(Popup popup, bool dismissOutside)
    {
        // This is the one place the outside-tap setting is applied, so each popup method's dismiss
        // flag reaches its popup here.
        popup.CanBeDismissedByTappingOutsideOfPopup = dismissOutside;
        return Shell.Current.ShowPopupAsync(popup);
    }
}
