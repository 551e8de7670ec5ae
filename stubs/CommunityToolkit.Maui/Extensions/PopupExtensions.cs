// Stand-in for CommunityToolkit.Maui's popup extensions: a popup is pushed as a modal page of the page it is shown on.
using CommunityToolkit.Maui.Views;

namespace CommunityToolkit.Maui.Extensions;

public static class PopupExtensions
{
    /// <summary>Shows <paramref name="popup"/> as the top modal page; completes with the value given to Close, null on a back.</summary>
    public static Task<object> ShowPopupAsync(this Page page, Popup popup) => popup.Show(page);
}
