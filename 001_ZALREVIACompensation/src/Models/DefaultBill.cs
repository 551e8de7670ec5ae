using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Compensation.Models
{
    /// <summary>
    /// An invoice that the eligibility check offers for the company; the user ticks the ones to claim.
    /// </summary>
    public partial class DefaultBill : ObservableObject
    {
        public string InvoiceNumber { get; set; }
        public string CustomerNumber { get; set; }

        [ObservableProperty]
        private bool _isSelected;
    }
}
