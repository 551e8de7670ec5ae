/*
 * Adds one active dashboard tile using the ic_my_data image and the MyData translation; the tile's
 * command navigates to MyDataMainPage. Nothing is added until AddDashboardItems is called.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.MyData.Src.Core;

/// <summary>
/// Gives the dashboard the "My data" tile, which opens the part's hub.
/// </summary>
public class MyDataDashboardItemsLoader : IDashboardItemsLoader
{
    private readonly IDashboardItemsContainer _container;
    private readonly INavigationService _navigationService;

    public MyDataDashboardItemsLoader(IDashboardItemsContainer container, INavigationService navigationService)
    {
        _container = container;
        _navigationService = navigationService;
    }

    public void AddDashboardItems()
    {
        // The command captures the injected navigation service and awaits the navigation when the
        // tile is tapped.
        _container.AddItem(new DashboardItem
        {
            Image = "ic_my_data.png",
            NameTranslation = Translations.MyData,
            GoToCommand = new Command(async () => await _navigationService.GoToAsync("MyDataMainPage", true)),
            IsActive = true
        });
    }
}
