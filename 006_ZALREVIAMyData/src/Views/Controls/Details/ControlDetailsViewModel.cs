/*
 * Backs a detail page. Navigation query data fills the shown control model and title, two commands
 * toggle panel flags, and a close command navigates one page back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;
using ZALREVIA.Shared.Interfaces;
using Microsoft.Maui.Graphics;

namespace ZALREVIA.MyData.Views.Controls.Details;

public partial class ControlDetailsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    private string title = "";

    [ObservableProperty]
    private ControlModel model = new ControlModel();

    [ObservableProperty]
    private bool actionsOpen;

    [ObservableProperty]
    private bool actionsControlOpen;

    public ControlDetailsViewModel(
        INavigationService navigationService
    ){
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Both values are set only when a model is passed. In that case a missing "title" key
        // throws, and a value of the wrong type fails its cast.
        if(query.ContainsKey("model"))
        {
            Model = (ControlModel)query["model"];
            Title = (string)query["title"];
        }
    }

    [RelayCommand]
    public void OpenActions(){
        // Each call flips the flag, so one command both opens and closes the panel.
        ActionsOpen = !ActionsOpen;
    }

    [RelayCommand]
    public void OpenActionsControl(){
        ActionsControlOpen = !ActionsControlOpen;
    }

    [RelayCommand]
    public async Task Close(){
        await _navigationService.GoBackAsync(levels: 1, animate: true);
    }

}
