/*
 * Contract for a mutable list of dashboard items, with single add, bulk add and clear.
 */
using ZALREVIA.Shared.Models;

namespace ZALREVIA.Shared.Interfaces;

public interface IDashboardItemsContainer
{
    List<DashboardItem> DashboardItems { get; }
    void AddItem(DashboardItem item);
    void AddItems(IEnumerable<DashboardItem> items);
    void ClearItems();
}
