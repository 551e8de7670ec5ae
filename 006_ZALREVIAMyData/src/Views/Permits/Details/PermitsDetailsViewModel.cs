/*
 * Shows one permit's details: the page's navigation query supplies a PermitModel under the "model"
 * key, which becomes the bound Model and sets Title to its authority name, and Close returns one
 * page back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Platform;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZALREVIA.MyData.Src.Views.Permits.Details
{
    public partial class PermitsDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The toolkit generates a public Title property with change notification from this field.
        /// </summary>
        [ObservableProperty]
        private string title = "";

        [ObservableProperty]
        private PermitModel model = new PermitModel();

        public PermitsDetailsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Without a "model" entry, the title stays empty and Model stays a new PermitModel.
            if (query.ContainsKey("model"))
            {
                // The cast throws if the entry holds another type.
                Model = (PermitModel)query["model"];
                Title = Model.AuthorityName;
            }
        }

        [RelayCommand]
        public async Task Close()
        {
            // Pops exactly one page.
            await _navigationService.GoBackAsync(1, true);
        }

    }
}
