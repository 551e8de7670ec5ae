/*
 * Contract for filling the dashboard with its items, run synchronously.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IDashboardItemsLoader
{
    void AddDashboardItems();
}
