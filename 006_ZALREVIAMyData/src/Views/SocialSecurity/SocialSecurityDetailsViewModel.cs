/*
 * Shows the details of one social security transaction received through navigation. Navigation
 * calls ApplyQueryAttributes with a query dictionary. When that dictionary holds a "Model" entry,
 * the view model stores it, formats its decimal amounts into display strings and builds the
 * labelled rows for the details screen. The GoBack command returns through the injected navigation
 * service.
 */
namespace ZALREVIA.MyData.Src.Views.SocialSecurity;

using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.MyData.Src.Models;
using ZALREVIA.MyData.Src.Models.SocialSecurity;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

public partial class SocialSecurityDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    private SocialSecurityTransactionModel model;

    [ObservableProperty]
    private string incapacityBenefit;
    
    [ObservableProperty]
    private string calculatedContributions;
    
    [ObservableProperty]
    private string paidContributions;
    
    [ObservableProperty]
    private string calculatedBaseContributions;
    
    [ObservableProperty]
    private string incapacityContributions;

    [ObservableProperty]
    private List<MoreInfoItem> additionalInformationItems = new();

    public SocialSecurityDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }
    
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("Model"))
        {
            // The cast throws InvalidCastException if "Model" holds another type. The property
            // must be set before the formatting below, which reads its backing field.
            Model = (SocialSecurityTransactionModel)query["Model"];
            
            CalculatedBaseContributions = ParsersUtils.FormatDecimal(model.CalculatedBaseContributions);
            IncapacityBenefit = ParsersUtils.FormatDecimal(model.IncapacityBenefit);
            CalculatedContributions = ParsersUtils.FormatDecimal(model.CalculatedContributions) + " MDL";
            PaidContributions = ParsersUtils.FormatDecimal(model.CalculatedBaseContributions);
            IncapacityContributions = ParsersUtils.FormatDecimal(model.Fund);
            
            // The month is shown as its localized name with the first letter in upper case, so 3
            // gives "March" under English. The fixed year and day only build a valid date, and a
            // month of 0 shows "-". Months above 12 throw, and a year of 0 also shows "-".
            AdditionalInformationItems = new List<MoreInfoItem>
            {
                new(Translations.IncapacityBenefits, IncapacityBenefit),
                new(Translations.CalculatedContributions, CalculatedContributions),
                new(Translations.ContributionsPaid, CalculatedBaseContributions),
                new(Translations.Month, Model.Month == 0 ? "-" : new DateTime(2015, Model.Month, 1).ToString("MMMM", CultureInfo.CurrentUICulture).FirstCharToUpper()),
                new(Translations.Year, Model.Year == 0 ? "-" : Model.Year.ToString(), false),
            };
        }
    }

    /// <summary>
    /// The toolkit generates a GoBackCommand that the view can bind to.
    /// </summary>
    [RelayCommand]
    public async Task GoBack()
    {
        await _navigationService.GoBackAsync();
    }
}
