/*
 * Holds one electronic signature handed in by navigation and gives the details page a localized
 * title. It also provides commands to close the page and to show or hide an actions panel.
 * ApplyQueryAttributes fills Model for the view's bindings, and OpenActions flips ActionsOpen,
 * which the view binds.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using LocalizationResourceManager.Maui;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Runtime;
using System.Threading.Tasks;


namespace ZALREVIA.Profile.ViewModels.SecureSettings
{
    public partial class ElectronicSignatureDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        #region Fields
        [ObservableProperty]
        private ESignatureModel model = new();
        #endregion

        #region ObservableProperties

        [ObservableProperty]
        bool actionsOpen;
        #endregion

        #region Services

        private readonly INavigationService _navigationService;

        private ILocalizationResourceManager _localizationResourceManager;
        #endregion

        #region Actions

        public Action ScrollToBottom;
        #endregion

        public ElectronicSignatureDetailsViewModel(INavigationService navigationService, ILocalizationResourceManager localizationResourceManager)
        {
            _navigationService = navigationService;
            _localizationResourceManager = localizationResourceManager;
        }

        #region Query
        /// <summary>
        /// Model is replaced only when the query holds a "signature" entry, which must be an
        /// ESignatureModel for the cast to succeed; otherwise the current model stays. The title is
        /// set on every call either way.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("signature"))
            {
                Model = (ESignatureModel)query["signature"];
            }
            var t = new LocalizedString(() => _localizationResourceManager["SecureSettingsElectronicSignature"]);
            Title = t.Localized;
        }
        #endregion

        #region Commands
        [RelayCommand]
        async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }

        [RelayCommand]
        public void OpenActions()
        {
            if (ActionsOpen)
            {
                ActionsOpen = false;
            }
            else
            {
                ActionsOpen = true;
            }
        }
        #endregion
    }
}
