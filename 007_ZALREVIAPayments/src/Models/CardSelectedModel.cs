/*
 * Describes one selectable card entry; the toolkit generates a change-notifying property only from
 * the image field.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Payments.Models;

public partial class CardSelectedModel : ObservableObject
{
    public string Title { get; set; }
    public string Description { get; set; }

    [ObservableProperty]
    public ImageSource imgSource;

    public bool IsMDCard { get; set; }
    public bool IsLastIndex { get; set; }
}
