using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALREVIA.Shared.Models;

namespace ZALREVIA.Compensation.Models
{
    /// <summary>
    /// An invoice the user enters by hand: Number is its place in the list, Id the invoice number,
    /// Nlc the customer number, Date the issue date as "dd.MM.yyyy", Quantity the kWh consumed and
    /// Tension the voltage type, with a photo of the invoice.
    /// </summary>
    public partial class Bill : ObservableObject
    {
        [ObservableProperty] private int _number;
        [ObservableProperty] private string _id;
        [ObservableProperty] private string _nlc;
        [ObservableProperty] private string _date;
        [ObservableProperty] private double? _quantity;
        [ObservableProperty] private string _tension;
        [ObservableProperty] private string _provider;

        public List<ImageFileModel> SelectedImages { get; set; } = new List<ImageFileModel>();
    }
}
