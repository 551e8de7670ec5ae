/*
 * Loads the FAQ list from the FAQ API service and shows it as an accordion in which at most one
 * entry is expanded at a time. OnAppearing sets the localized title and starts the load. The load
 * clears the list, fills it with the returned entries using a collapsed background color, and sets
 * ShowNoResultFound when nothing comes back. ListItem_Clicked toggles the tapped entry, collapses
 * any other open entry, and swaps in new model copies so the list redraws the affected rows.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;
using LocalizationResourceManager.Maui;

namespace ZALREVIA.Profile.ViewModels
{
    public partial class FaqsViewModel : BaseViewModel
    {
        public ObservableCollection<FaqModel> FaqsList { get; set; } = new();
        FaqAPIService _service = new();
        /// <summary>
        /// Read once when the view model is created, so the frame and highlight colors follow the
        /// theme in effect at that moment.
        /// </summary>
        bool isLightMode = Application.Current.RequestedTheme == AppTheme.Light;
        private readonly INavigationService _navigationService;
        ILocalizationResourceManager _localizationResourceManager;
        [ObservableProperty]
        public bool showNoResultFound;
        [ObservableProperty]
        public int minHe;
        public FaqsViewModel(INavigationService navigationService, ILocalizationResourceManager localizationResourceManager)
        {
            _navigationService = navigationService;
            _localizationResourceManager = localizationResourceManager;
        }

        public void OnAppearing()
        {
            // The lambda is evaluated immediately via Localized, so the title is taken from the
            // current culture each time the page appears.
            Title = new LocalizationResourceManager.Maui.LocalizedString(() => _localizationResourceManager["ProfileFAQ"]).Localized;
            GetAllFaqQuestions();
        }

        private async Task GetAllFaqQuestions()
        {
            // The list is emptied before the request, so old entries disappear while
            // IsRequestOngoing is true.
            FaqsList.Clear();
            IsRequestOngoing = true;
            ShowNoResultFound = false;
            RequestResult<List<FaqModel>> response = await _service.GetFaqsList();

            // An empty list is treated the same as a null response or null data, so each of these
            // cases shows the no-result state.
            if (response is not null && response.data is not null && response.data.Count() > 0)
            {
                Color FrameColor = null;
                if (Application.Current is not null)
                {
                    // Uses the collapsed frame color for the current theme; if the resource key is
                    // missing, FrameColor stays null.
                    if (Application.Current.Resources.TryGetValue(isLightMode ? "HumanWhite" : "MGray0Dark", out var iningredient))
                    {
                        FrameColor = (Color)iningredient;
                    }
                }

                foreach (var item in response.data)
                {
                    item.BackgroundColor = FrameColor;
                    FaqsList.Add(item);
                }

            }
            else
            {
                //no data related
                ShowNoResultFound = true;
            }
            IsRequestOngoing = false;
        }

        [RelayCommand]
        async Task Close()
        {
            await _navigationService.GoBackAsync(1,true);
        }
        [ObservableProperty]
        public bool isRequestOngoing;
        [RelayCommand]
        public async Task ListItem_Clicked(FaqModel model)
        {
            // These hold replacement copies. sel is the index of the entry that becomes expanded,
            // and selectedBack is the index of an expanded entry that must collapse; -1 means no
            // replacement.
            FaqModel newfaq = new();
            FaqModel backmodel = new();
            int sel = -1;
            int selectedBack = -1;
            Color FrameColor = null;
            if (Application.Current is not null)
            {
                if (Application.Current.Resources.TryGetValue(isLightMode ? "HumanWhite" : "MGray0Dark", out var iningredient))
                {
                    FrameColor = (Color)iningredient;
                }
            }
            Color OpenColor = null;
            if (Application.Current is not null)
            {
                if (Application.Current.Resources.TryGetValue(isLightMode ? "PurpleSecondary" : "PurpleMain", out var iningredient))
                {
                    OpenColor = (Color)iningredient;
                }
            }
            // Example with entries A, B, C where B is open and C is tapped: B gives selectedBack 1
            // and a collapsed copy, C toggles to open and gives sel 2 with OpenColor. Tapping an
            // already-open B gives selectedBack 1 only, so it just collapses.
            foreach (FaqModel faqModel in FaqsList)
            {
                if (faqModel.Id == model.Id)
                {
                    if(faqModel.OpenedDetails == true)
                    {
                        // Finds the row by Id rather than by reference; with duplicate Ids this is
                        // the first row carrying that Id.
                        selectedBack = FaqsList.IndexOf(FaqsList.Where(X => X.Id == faqModel.Id).FirstOrDefault());
                        backmodel = new FaqModel()
                        {
                            Content = faqModel.Content,
                            Id = faqModel.Id,
                            CreatedAt = faqModel.CreatedAt,
                            IsOpened = false,
                            BackgroundColor = FrameColor,
                            Subject = faqModel.Subject,
                            ModifiedAt = faqModel.ModifiedAt,
                            OpenedDetails = false,
                        };
                    }
                    faqModel.OpenedDetails = !faqModel.OpenedDetails;
                    
                    if (faqModel.OpenedDetails == true) {
                        sel = FaqsList.IndexOf(FaqsList.Where(X => X.Id == faqModel.Id).FirstOrDefault());
                        newfaq = new FaqModel()
                        {
                            Content = faqModel.Content,
                            Id = faqModel.Id,
                            CreatedAt = faqModel.CreatedAt,
                            IsOpened = faqModel.IsOpened,
                            BackgroundColor =  OpenColor,
                            Subject = faqModel.Subject,
                            ModifiedAt = faqModel.ModifiedAt,
                            OpenedDetails = faqModel.openedDetails,
                        };
                    }
                    
                }else
                {
                    if(faqModel.OpenedDetails == true)
                    {
                        selectedBack = FaqsList.IndexOf(FaqsList.Where(X => X.Id == faqModel.Id).FirstOrDefault());
                        backmodel = new FaqModel()
                        {
                            Content = faqModel.Content,
                            Id = faqModel.Id,
                            CreatedAt = faqModel.CreatedAt,
                            IsOpened = false,
                            BackgroundColor = FrameColor,
                            Subject = faqModel.Subject,
                            ModifiedAt = faqModel.ModifiedAt,
                            OpenedDetails = false,
                        };
                    }
                    // Every non-tapped entry is marked closed, which keeps at most one entry
                    // flagged as open.
                    faqModel.OpenedDetails = false;
                }
            }

            if (selectedBack != -1)
            {
                // Assigning through the indexer raises a Replace notification on the
                // ObservableCollection, so the bound list rebuilds that row with the new color and
                // state.
                FaqsList[selectedBack] = backmodel;
            }

            if (sel != -1)
            {
                // The collapse is applied first, and the expand follows after a short pause, so
                // the two row replacements reach the list as separate updates.
                await Task.Delay(30);
                FaqsList[sel] = newfaq;

            }
            
        }
    }

}
