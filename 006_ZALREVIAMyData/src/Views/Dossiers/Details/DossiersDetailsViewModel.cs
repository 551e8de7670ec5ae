/*
 * Backs a dossier detail page: a DossierModel arrives through the Shell query dictionary, is
 * exposed for binding, and its Issuer becomes the page title. The toolkit generates bindable
 * properties from the fields and commands from the RelayCommand methods, which toggle the actions
 * panel and navigate back.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views.Modals.YesNoModal;
using LocalizationResourceManager.Maui;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZALREVIA.MyData.Src.Views.Dossiers.Details
{
    public partial class DossiersDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;

        [ObservableProperty]
        private string title = "";

        [ObservableProperty]
        private DossierModel model = new DossierModel();
        [ObservableProperty]
        private bool actionsOpen;

        [ObservableProperty]
        private bool actionsRCAOpen;

        public DossiersDetailsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Without a "model" key, the defaults stay: an empty title and a blank DossierModel. A
            // value of another type makes the cast throw.
            if (query.ContainsKey("model"))
            {
                Model = (DossierModel)query["model"];
                Title = Model.Issuer;
            }
           
        }

        [RelayCommand]
        public void OpenActions()
        {
            // Each call flips the flag, so a second tap closes the panel again.
            ActionsOpen = !ActionsOpen;
        }

        [RelayCommand]
        public async Task Close()
        {
            // The awaited task keeps the generated CloseCommand busy until navigation finishes,
            // blocking repeat taps meanwhile.
            await _navigationService.GoBackAsync(1, true);
        }

    }
}
