using System.Collections.ObjectModel;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using System.Threading.Tasks;
using ZALREVIA.Shared.Networking.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using Sentry;
using ZALREVIA.Shared.Networking.Models.Banners.ResponseModels;

namespace ZALREVIA.Shared.ViewModels
{
    public partial class DashboardViewModel : BaseViewModel
    {
        [ObservableProperty]
        private ObservableCollection<DashboardItem> dashboardItems = new ObservableCollection<DashboardItem>();

        private readonly INavigationService _navigationService;
        private IServiceScope _scope;

        IDashboardItemsContainer _container;

        [ObservableProperty]
        private bool isFeedbackButtonVisible;

        [ObservableProperty]
        private bool isVoteSectionVisible = true;

        [ObservableProperty]
        private bool isBannerVisible;

        [ObservableProperty]
        private CarouselBanner? _banner = new();

        private readonly DashboardApiService _dashboardService = new DashboardApiService();

        public DashboardViewModel(IServiceScopeFactory scopeFactory, IDashboardItemsContainer container,
            INavigationService navigationService)
        {
            _container = container;
            _navigationService = navigationService;

            _container.DashboardItems.Clear();

            _scope = scopeFactory.CreateScope();

            PopulateDashboard(_scope);
            DashboardItems = new ObservableCollection<DashboardItem>(_container.DashboardItems);

            if(DateTime.Now > new DateTime(2025, 8, 15))
                Preferences.Default.Set("IsVoteSectionVisible", false);

            IsVoteSectionVisible = Preferences.Default.Get("IsVoteSectionVisible", true);
            IsFeedbackButtonVisible = !Preferences.Default.Get("IsVoteSectionVisible", true);

            SetSentryUser();
            CheckCompensationEligible();
            GetCarouselBanners();
        }

        private async Task CheckCompensationEligible()
        {
            var refreshToken = await SecureStorage.GetAsync("refresh_token");
            var accessToken = await SecureStorage.GetAsync("access_token");

            if ((!string.IsNullOrEmpty(accessToken) || !string.IsNullOrEmpty(refreshToken))
                && Preferences.Get("has_company", false))
            {
                string? userCompany = await SecureStorage.GetAsync("company_data");
                string[] companyDataArray = userCompany != null && userCompany.Contains(',') ?
                    userCompany.Split(",") : userCompany != null ? [userCompany] : Array.Empty<string>();

                List<string> compCodes = companyDataArray
                    .Select(t => t.Contains('+') ? t.Split('+') : t.Split(' '))
                    .Where(companyData => companyData.Length > 1)
                    .Select(companyData => companyData[companyData.Length - 1]).ToList();

                var result = await _dashboardService.CheckEligibility(compCodes);

                if (result != null)
                {
                    var companiesEligibility = result.data;

                    if (companiesEligibility != null && companiesEligibility.Count > 0)
                    {
                        if (DashboardItems.Any(i => i.NameTranslation == Translations.CompensationModuleTitle))
                            return;

                        DashboardItems.Add(new DashboardItem
                        {
                            Image = "ic_compensation.png",
                            GoToCommand = new Microsoft.Maui.Controls.Command(async () => await _navigationService.GoToAsync("CompensationMainPage", true)),
                            IsActive = true,
                            NameTranslation = Translations.CompensationModuleTitle
                        });
                    }
                }
            }
        }

        private async Task GetCarouselBanners()
        {
            var bannersResult = await _dashboardService.GetDashboardBanners();

            if (bannersResult.data.Count > 0)
            {
                if (DateTime.Today > bannersResult.data.First().StartDate)
                {
                    if(DateTime.Today < bannersResult.data.First().EndDate)
                    {
                        IsBannerVisible = true;
                    }
                }

                Banner = bannersResult.data.First();
            }
        }

        private async Task SetSentryUser()
        {
            string email = await SecureStorage.GetAsync("email");

            SentrySdk.ConfigureScope(scope =>
            {
                scope.User = new SentryUser { Email = email };
            });
        }

        public async void CheckApplicationVersion()
        {
#if !DEBUG
        int minVersion = Preferences.Get("app_version", 0);
        int minRequiredVersion = Preferences.Get("min_version", 0);
        bool forceUpdate = Preferences.Get("app_update", false);
        int buildNumber = int.Parse(Microsoft.Maui.ApplicationModel.AppInfo.Current.BuildString);

        bool update = false;
        string text = "";


        if (buildNumber < minVersion & forceUpdate)
        {
            update = true;
            text = Translations.UpdateAppDescription;
        }
        else if (buildNumber < minRequiredVersion)
        {
            update = true;
            forceUpdate = true;
            text = Translations.UpdateAppDescription;
        }
        else if (buildNumber < minVersion)
        {
            update = true;
            text = Translations.NewVersionApp;
        }


        if (!StaticFieldUse.ForceUpdatePopupShowed & update)
        {
            var response = await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.Attention, Translations.Update, Translations.Cancel,
                false, text, false);

            if (response)
            {
                await Launcher.Default.OpenAsync("http://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
                await Task.Delay(250);

                CheckApplicationVersion();
            }
            else
            {
                StaticFieldUse.ForceUpdatePopupShowed = true;

                if (forceUpdate && Application.Current != null)
                {
                    Application.Current.Quit();
                }
            }
        }
#endif
        }

        public void InitItems()
        {
            _container.DashboardItems.Clear();

            DashboardItems.Clear();

            PopulateDashboard(_scope);
            DashboardItems = new ObservableCollection<DashboardItem>(_container.DashboardItems);

            CheckCompensationEligible();
        }

        private static void PopulateDashboard(IServiceScope scope)
        {
            var loaders = scope.ServiceProvider.GetServices<IDashboardItemsLoader>();

            foreach (var loader in loaders)
            {
                loader.AddDashboardItems();
            }
        }

        [RelayCommand]
        private async Task GiveFeedbackClicked()
        {
            await _navigationService.GoToAsync("ReportProblemPage", true);
        }

        [RelayCommand]
        private async Task BannerClicked()
        {
            var uri = new Uri(Banner.Link ?? "https://portal.example/");
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        [RelayCommand]
        private async Task CorrespondenceVoteClicked()
        {
            await _navigationService.GoToAsync("DashboardServiceDetailsPage", new Dictionary<string, object>
            {
                { "code", "005000157" },
                { "eService", true }
            }, true);
        }

        [RelayCommand]
        private async Task RegisterVoteClicked()
        {
            await _navigationService.GoToAsync("DashboardServiceDetailsPage", new Dictionary<string, object>
            {
                { "code", "005000144" },
                { "eService", true }
            }, true);
        }

        [RelayCommand]
        private async Task CloseVoteSection()
        {
            bool result = await Shell.Current.DisplayAlert(Translations.Attention, Translations.VoteSectionCloseMessage, Translations.Confirm, Translations.Cancel);

            if(result)
            {
                Preferences.Default.Set("IsVoteSectionVisible", false);
                IsVoteSectionVisible = false;
                IsFeedbackButtonVisible = true;
            }
        }
    }
}
