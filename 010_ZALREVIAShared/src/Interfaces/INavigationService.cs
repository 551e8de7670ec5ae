/*
 * Contract for app navigation and dialogs: route-based moves, modal pages, native alerts and
 * custom popups. Route and back calls can carry an optional dictionary of parameters, and modal
 * pushes name the page by its type, with or without a query. Dialogs report the user's answer in
 * three forms: a bool for confirmations, the chosen button text for action sheets, or the edited
 * field dictionaries for input modals.
 */
using ZALREVIA.Shared.Components.Enums;

namespace ZALREVIA.Shared.Interfaces;

public interface INavigationService
{
    Uri CurrentLocation { get; }

    Task GoBackAndUpAsync(string route, bool animate = true);

    /// <summary>
    /// levels is the number of pages to go back; the default of 1 returns to the previous page.
    /// </summary>
    Task GoBackAsync(int levels = 1, bool animate = true);

    Task GoBackAsync(Dictionary<string, object> queryParameters, int levels = 1, bool animate = true);

    Task GoToAsync(string route, bool animate = true);

    Task GoToAsync(string route, Dictionary<string, object> queryParameters, bool animate = true);

    Task GoToRootAsync(bool animate = true);

    Task OpenNativeAlertAsync(string title, string message, string cancel, FlowDirection flowDirection = FlowDirection.MatchParent);

    Task OpenNativeAlertAsync(string title, string message, FlowDirection flowDirection = FlowDirection.MatchParent);

    Task<bool> ConfirmAsync(string title, string message, string accept, string cancel, FlowDirection flowDirection = FlowDirection.MatchParent);

    /// <summary>
    /// The page is given as a type parameter, not an instance. PushPageInstance is the call that
    /// takes a ready-made page.
    /// </summary>
    Task PushModalAsync<TView>(Dictionary<string, object> query, bool animated = true) where TView : Page;

    Task PushModalAsync<TView>(bool animated = true) where TView : Page;

    Task PopModalAsync(bool animated = true);

    Task PopToRootAsync(bool animated = true);

    Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons);

    Task OpenAlertPopupAsync(string zallelioIcon, string message, string close);

    Task<bool> OpenConfirmationPopupAsync(string zallelioIcon, string title, string accept, string cancel, string moreInfo = null);

    Task<bool> OpenSimpleConfirmationPopupAsync(string title, string positiveText, string negativeText, bool isRed = false, string message = "", bool dismissOutside = true);

    Task<bool> OpenInformationPopupAsync(string title, string message, string buttontext = "OK", bool dismissOutside = true);

    Task PushPageInstance(ContentPage page, bool animate = true);

    /// <summary>
    /// Each dictionary describes one field, keyed by InputModalVariation, and the result comes back
    /// as a list shaped the same way.
    /// </summary>
    Task<List<Dictionary<InputModalVariation, object>>> OpenInputModalMessageAsync(string title, List<Dictionary<InputModalVariation, object>> views, string positiveButton = "OK", string negativeButton = "",
    ModalVariation modalVariation = ModalVariation.Single, ModalStyle modalStyle = ModalStyle.Regular, bool isBackDirection = false, bool dismissOnTapOutside = true);
}
