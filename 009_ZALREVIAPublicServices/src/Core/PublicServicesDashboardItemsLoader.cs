/*
 * Adds the public services tile to the dashboard container. Tapping the tile navigates to
 * PublicServicesMainPage.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.PublicServices.Core;

/// <summary>
/// The dashboard tile that opens the public services catalogue.
/// </summary>
public class PublicServicesDashboardItemsLoader : IDashboardItemsLoader
{
    private readonly IDashboardItemsContainer _container;
    private readonly INavigationService _navigationService;

    public PublicServicesDashboardItemsLoader(IDashboardItemsContainer container, INavigationService navigationService)
    {
        _container = container;
        _navigationService = navigationService;
    }

    public void AddDashboardItems()
    {
        // Each call adds a new item, so calling AddDashboardItems twice gives two tiles. IsActive
        // is always true here.
        _container.AddItem(new DashboardItem
        {
            Image = "ic_public_services.png",
            NameTranslation = Translations.PublicServicesModuleTitle,
            GoToCommand = new Command(async () => await _navigationService.GoToAsync("PublicServicesMainPage", true)),
            IsActive = true
        });
    }
}
