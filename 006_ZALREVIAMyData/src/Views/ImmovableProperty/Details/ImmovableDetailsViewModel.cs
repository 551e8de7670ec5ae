/*
 * Details of one owned property, received through the base class's "model" query and titled by its
 * full address; OpenActions toggles ActionsOpen on each call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MyData.Src.Views.ImmovableProperty.Details;

public partial class ImmovableDetailsViewModel : MyDataDetailsViewModel<ImmovablePropertyModel>
{
    public ImmovableDetailsViewModel(INavigationService navigationService) : base(navigationService)
    {
    }

    /// <summary>
    /// A property without an address gets a null title.
    /// </summary>
    protected override string TitleOf(ImmovablePropertyModel model) => model.Address?.FullAddress;

    [ObservableProperty] private bool actionsOpen;

    [RelayCommand]
    private void OpenActions() => ActionsOpen = !ActionsOpen;
}
