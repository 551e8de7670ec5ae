/*
 * Adds one active Payments tile to the shared dashboard container. Tapping the tile runs an async
 * command that navigates to the payments main page by an absolute route.
 */
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Payments.Common.Services;

/// <summary>
/// Puts the Payments tile on the dashboard; it opens the Payments tab.
/// </summary>
public class PaymentsDashboardItemsLoader : IDashboardItemsLoader
{
    private readonly IDashboardItemsContainer _container;
    private readonly INavigationService _navigationService;

    public PaymentsDashboardItemsLoader(IDashboardItemsContainer container, INavigationService navigationService)
    {
        _container = container;
        _navigationService = navigationService;
    }

    public void AddDashboardItems()
    {
        // In Shell, the "//" prefix makes the route absolute, so the navigation switches to that
        // root page instead of pushing it onto the current stack.
        _container.AddItem(new DashboardItem
        {
            Image = "tab_payments.png",
            NameTranslation = Translations.Payments,
            GoToCommand = new AsyncRelayCommand(() => _navigationService.GoToAsync("//PaymentsMainPage")),
            IsActive = true
        });
    }
}
