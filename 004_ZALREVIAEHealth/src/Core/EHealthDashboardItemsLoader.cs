/*
 * Adds the health tile to the dashboard container: one active item with its icon and translated
 * title, whose command navigates to the MainEHealthPage route. Each call to AddDashboardItems adds
 * one more item.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.EHealth.Core;

/// <summary>
/// The dashboard tile that opens the health page.
/// </summary>
public class EHealthDashboardItemsLoader : IDashboardItemsLoader
{
    private readonly IDashboardItemsContainer _container;
    private readonly INavigationService _navigationService;

    public EHealthDashboardItemsLoader(IDashboardItemsContainer container, INavigationService navigationService)
    {
        _container = container;
        _navigationService = navigationService;
    }

    public void AddDashboardItems()
    {
        // The navigation is awaited inside the command's async lambda, so executing the command
        // does not wait for it to finish.
        _container.AddItem(new DashboardItem
        {
            Image = "ic_ehealth.png",
            NameTranslation = Translations.EHealthModuleTitle,
            GoToCommand = new Command(async () => await _navigationService.GoToAsync("MainEHealthPage", true)),
            IsActive = true
        });
    }
}
