using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;

namespace ZALREVIA.Shared.Services;

/// <summary>
/// The dashboard tiles that the parts' loaders add and the dashboard shows.
/// </summary>
public class DashboardItemsContainer : IDashboardItemsContainer
{
    public List<DashboardItem> DashboardItems { get; } = new();

    public void AddItem(DashboardItem item) => DashboardItems.Add(item);

    public void AddItems(IEnumerable<DashboardItem> items) => DashboardItems.AddRange(items);

    public void ClearItems() => DashboardItems.Clear();
}
