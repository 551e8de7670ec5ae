/*
 * Adds one active tile to the dashboard container, and tapping it opens the e-appointments main
 * page.
 */
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.EAppointments.Core;

/// <summary>
/// Gives the dashboard the tile that opens the e-appointments hub.
/// </summary>
public class EAppointmentsDashboardItemsLoader : IDashboardItemsLoader
{
    private readonly IDashboardItemsContainer _container;
    private readonly INavigationService _navigationService;

    public EAppointmentsDashboardItemsLoader(IDashboardItemsContainer container, INavigationService navigationService)
    {
        _container = container;
        _navigationService = navigationService;
    }

    public void AddDashboardItems()
    {
        // The command is built here and keeps the navigation service it was given. The route
        // string must match the name registered for the main page, or the tap cannot navigate.
        _container.AddItem(new DashboardItem
        {
            Image = "ic_eappointments.png",
            NameTranslation = Translations.EAppointmentsModuleTitle,
            GoToCommand = new Command(async () => await _navigationService.GoToAsync("EAppointmentsMainPage", true)),
            IsActive = true
        });
    }
}
