/*
 * Holds the state for a child's detail screen. Navigation hands in a ChildrenModel through query
 * attributes, which sets the model and title. Three independent commands open and close accordion
 * panels, and Close navigates back one page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;

namespace ZALREVIA.MyData.Src.Views.Childrens.Details;

public partial class ChildrensDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    // Title
    [ObservableProperty] private string title = "";

    // Model
    [ObservableProperty] private ChildrenModel model = new ChildrenModel();

    // Panels State (Accordions)
    [ObservableProperty] private bool actionsPassportOpen;
    [ObservableProperty] private bool actionsDocumentsOpen;
    [ObservableProperty] private bool actionsDoctorOpen;

    public ChildrensDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Check if the model was passed by ChildrensPage
        if (query.ContainsKey("model"))
        {
            // The cast throws if the "model" entry holds another type. Without the key, Model and
            // Title keep their defaults: an empty model and an empty title.
            Model = (ChildrenModel)query["model"];
            Title = Model.Fullname;
        }
    }

    #region Commands

    [RelayCommand]
    public void OpenPassportActions()
    {
        // Each call flips the flag, so a second tap closes the panel; the other two panels are
        // unaffected.
        ActionsPassportOpen = !ActionsPassportOpen;
    }

    [RelayCommand]
    public void OpenDocumentsActions()
    {
        ActionsDocumentsOpen = !ActionsDocumentsOpen;
    }

    [RelayCommand]
    public void OpenDoctorActions()
    {
        ActionsDoctorOpen = !ActionsDoctorOpen;
    }
    
    [RelayCommand]
    public async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }

    #endregion
}
