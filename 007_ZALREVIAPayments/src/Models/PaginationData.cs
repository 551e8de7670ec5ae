/*
 * Keeps two page counts in public fields, which raise no change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Payments.Models;

public partial class PaginationData : ObservableObject
{
    public int NrPages, TotalPages;
}
