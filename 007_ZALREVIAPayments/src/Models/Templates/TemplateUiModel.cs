/*
 * Wraps a payment template for a list, with change-notifying selection, height, index and corner
 * radius.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Payments.Models.Templates;

public partial class TemplateUiModel : ObservableObject
{
    public PaymentTemplate Template { get; set; }
    
    [ObservableProperty]
    private bool isSelected;
    [ObservableProperty]
    private int itemHeight;
    [ObservableProperty]
    private CornerRadius cornerRadius;
    [ObservableProperty]
    private int index;
    public TemplateUiModel(PaymentTemplate template, bool isSelected, int itemHeight, int index, CornerRadius cornerRadius)
    {
        Template = template;
        // Writing the backing fields directly sets the initial values without raising
        // PropertyChanged.
        this.isSelected = isSelected;
        this.itemHeight = itemHeight;
        this.index = index;
        this.cornerRadius = cornerRadius;
    }
}
