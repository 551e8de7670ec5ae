/*
 * View model for the saved payment templates list, where at most one card is expanded at a time.
 * OnPageAppearing clears the list and rebuilds it from the templates service. ItemSelected
 * switches which card is expanded and reports its Index through OnLastTemplateExpanded. The apply
 * and edit commands open other pages and pass only the template Id. DeleteItem asks for
 * confirmation before removing the template through the service and from the list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Resources.Translations;
using System.Collections.ObjectModel;

namespace ZALREVIA.Payments.ViewModels.Templates
{
    public partial class TemplatesMainViewModel : BaseViewModel
    {
        readonly INavigationService _navigationService;

        /// <summary>
        /// Built here, not injected. Loading and deleting share this one instance.
        /// </summary>
        PaymentsTemplatesService _paymentsTemplatesService = new PaymentsTemplatesService();
        #region Observable binded

        [ObservableProperty]
        public ObservableCollection<TemplateUiModel> uiModels = new();

        [ObservableProperty]
        TemplateUiModel selectedUiModel;

        [ObservableProperty]
        bool showNoTemplates;

        /// <summary>
        /// Called with the Index of the card that was just expanded. It has to be assigned before a
        /// collapsed card is selected, because it is invoked without a null check.
        /// </summary>
        public Action<int> OnLastTemplateExpanded;

        #endregion

        #region Constructor

        public TemplatesMainViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        #endregion

        #region Page Commands

        [RelayCommand]
        public async Task Back()
        {
            await _navigationService.GoBackAsync(1,true);
        }

        [RelayCommand]
        public void ItemSelected(TemplateUiModel uiModel)
        {
            // This is read before the loop below clears every IsSelected. Tapping the expanded
            // card therefore collapses all cards, and tapping any other card moves the expansion
            // to it.
            var wasSelected = uiModel.IsSelected;

            foreach (var model in UiModels)
            {
                model.IsSelected = false;
                // 73 is the collapsed height, and 8 rounds all four corners. These match the
                // values OnPageAppearing uses.
                model.ItemHeight = 73;
                model.CornerRadius = new CornerRadius(8);
            }
            
            if (!wasSelected)
            {
                SelectedUiModel = uiModel;
                SelectedUiModel.IsSelected = true;
                // An expanded card is 146 high, twice the collapsed height. Only its top corners
                // are rounded, so the bottom edge is square.
                SelectedUiModel.ItemHeight = 146;
                SelectedUiModel.CornerRadius = new CornerRadius(8, 8, 0, 0);

                OnLastTemplateExpanded.Invoke(SelectedUiModel.Index);
            }
            else
            {
                SelectedUiModel = null;
            }
        }

        public async Task OnPageAppearing()
        {
            IsBusy = true;

            UiModels.Clear();

            var response = await _paymentsTemplatesService.GetTemplateList();
            // A null response, null data or an empty list all show the no-templates state.
            if (response != null && response.data != null && response.data.Count > 0)
            {
                ShowNoTemplates = false;
                for (int i = 0; i < response.data.Count; i++)
                {
                    // Each card starts collapsed, and its Index is its position i in the loaded
                    // list.
                    UiModels.Add(new TemplateUiModel(response.data[i], false, 73, i, new CornerRadius(8)));
                }
            }
            else
            {
                ShowNoTemplates = true;
            }

            IsBusy = false;
        }

        [RelayCommand]
        public async Task ItemApply(TemplateUiModel uiModel)
        {
            var parameters = new Dictionary<string, object>()
            {
                { "templateID", uiModel.Template.Id },
            };
            
            await _navigationService.GoToAsync("TemplatesDetailsPage", parameters, true);
        }

        [RelayCommand]
        public async Task EditItem(TemplateUiModel uiModel)
        {
            var parameters = new Dictionary<string, object>()
            {
                { "templateID", uiModel.Template.Id },
            };

            await _navigationService.GoToAsync("TemplatesEditPage", parameters, true);
        }

        [RelayCommand]
        public async Task DeleteItem(TemplateUiModel uiModel)
        {
            // Deletion happens only when the popup returns true.
            var shouldDelete = await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.ConfirmTemplateDeletion, Translations.Delete, Translations.Cancel, false, "", true);
            if (shouldDelete)
            {
                await DeleteTemplate(uiModel.Template);
            }
        }

        public async Task DeleteTemplate(PaymentTemplate template)
        {
            var response = await _paymentsTemplatesService.DeleteTemplate(template.Id);
            if (response)
            {
                // The index is the number of cards before the first card with a matching Id. For
                // example, if the match is the third card, TakeWhile stops after two and
                // RemoveAt(2) removes it.
                var itemIndex = UiModels.TakeWhile(t => t.Template.Id != template.Id).Count();
                UiModels.RemoveAt(itemIndex);
            }

            // This check runs whether or not the service reported success.
            if (UiModels.Count == 0)
            {
                ShowNoTemplates = true;
            }
        }

        #endregion
    }
}
