/*
 * Adds the powers-of-attorney tile to the dashboard container: one active item with its icon and
 * translated title, whose command navigates to the EPowerMainPage route. Each call to
 * AddDashboardItems adds one more item.
 */
using Microsoft.Maui.Controls;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.MPower.Core;

/// <summary>
/// Gives the dashboard the powers-of-attorney tile, which opens the part's main page.
/// </summary>
public class MPowerDashboardItemsLoader : IDashboardItemsLoader
{
    private readonly IDashboardItemsContainer _container;
    private readonly INavigationService _navigationService;

    public MPowerDashboardItemsLoader(IDashboardItemsContainer container, INavigationService navigationService)
    {
        _container = container;
        _navigationService = navigationService;
    }

    public void AddDashboardItems()
    {
        // The route starts with //, unlike the health tile's relative route. The navigation is
        // awaited inside the command's lambda, not by whoever runs the command.
        _container.AddItem(new DashboardItem
        {
            Image = "ic_mpower.png",
            GoToCommand = new Command(async () => await _navigationService.GoToAsync("//EPowerMainPage", true)),
            IsActive = true,
            NameTranslation = Translations.MPowerModuleTitle
        });
    }
}
