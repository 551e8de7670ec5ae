/*
 * Empty SearchBar subclass that adds no members, so it behaves like SearchBar.
 */
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace ZALREVIA.Shared.CustomControls
{
    public class BorderlessSearchBar : SearchBar
    {
    }
}
