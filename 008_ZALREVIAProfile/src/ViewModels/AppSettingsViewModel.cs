/*
 * Backs a settings screen that lets the user pick the app language, turn notifications on or off
 * and choose a light, dark or system-following theme. Each choice is stored in Preferences under
 * the keys "language", "notification_preference" and "theme_preference" and shown through bound
 * properties that hold labels and image file names. The constructor restores the theme state and
 * subscribes to system theme changes, while OnAppearing restores the language and notification
 * state each time the page shows. The view must assign CloseLanguageDialog and
 * CloseNotificationDialog before the language or notification commands run, because those commands
 * invoke them without a null check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Pages;
using ZALREVIA.Shared.ViewModels;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Storage;

namespace ZALREVIA.Profile.ViewModels
{
    public partial class AppSettingsViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Injected services: navigation is used only by Close, the configuration is stored but not
        /// read here, and the resource manager both switches the culture and supplies every
        /// localized label.
        /// </summary>
        private readonly IConfiguration _config;
        private readonly INavigationService _navigationService;
        private readonly ILocalizationResourceManager _localizationResourceManager;
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the shared list of supported languages for the language picker; OnAppearing and
        /// LanguageClicked pick the selected entry from this same list.
        /// </summary>
        public List<LanguageModel> Languages => SupportedLanguages.Languages;

        public LanguageModel ImageSource { get; set; } = new()
        {
            ImageSource = "ro.png"
        };

        /// <summary>
        /// Currently selected language; LanguageClicked compares its Code with the tapped entry to
        /// skip work when nothing changed.
        /// </summary>
        [ObservableProperty]
        private LanguageModel lang = new();

        /// <summary>
        /// These theme defaults only last until the constructor's InitTheme call overwrites them
        /// from the saved preference.
        /// </summary>
        [ObservableProperty]
        private bool lightThemeChecked = true;

        [ObservableProperty]
        private bool darkThemeChecked;

        [ObservableProperty]
        private bool useSystemTheme;

        [ObservableProperty]
        private string lightThemeSource = "";

        [ObservableProperty]
        private string darkThemeSource = "";

        [ObservableProperty]
        private string systemThemeSource = "";

        [ObservableProperty]
        private string notificationIcon = "";

        [ObservableProperty]
        private string notificationTitle = "";

        [ObservableProperty]
        private bool showThemeItem = true;

        /// <summary>
        /// Kept in step with the "notification_preference" value so LanguageClicked can choose the
        /// enabled or disabled title without reading Preferences again.
        /// </summary>
        private bool notificationState;
        #endregion

        #region Locals
        /// <summary>
        /// Callbacks set by the view to dismiss its popups; the commands call them last, after the
        /// state has been saved.
        /// </summary>
        public Action CloseLanguageDialog;
        public Action CloseNotificationDialog;
        #endregion

        #region Constructor
        /// <summary>
        /// For the page's parameterless constructor: the view model takes the app's services itself.
        /// </summary>
        public AppSettingsViewModel() : this(IPlatformApplication.Current.Services.GetRequiredService<INavigationService>(),
            IPlatformApplication.Current.Services.GetRequiredService<IConfiguration>(),
            IPlatformApplication.Current.Services.GetRequiredService<ILocalizationResourceManager>())
        {
        }

        /// <summary>
        /// InitTheme runs after the services are assigned and needs Application.Current to exist,
        /// since it reads the requested theme and attaches an event handler.
        /// </summary>
        public AppSettingsViewModel(INavigationService navigationService,
            IConfiguration config, ILocalizationResourceManager localizationResourceManager)
        {
            _navigationService = navigationService;
            _config = config;
            _localizationResourceManager = localizationResourceManager;
            InitTheme();
        }
        #endregion

        #region Appearing
        public void OnAppearing()
        {
            // The match is exact on the culture name, so a current culture whose Name equals no
            // entry's Code falls through to the English fallback below.
            var lang = SupportedLanguages.Languages.FirstOrDefault(sl => sl.Code == _localizationResourceManager.CurrentCulture.Name);

            // First throws if the supported list has no "en" entry, so that entry must always be
            // present.
            lang ??= SupportedLanguages.Languages.First(lang => lang.Code == "en");

            Lang = lang;

            // Defaults to true, so a user who never changed the setting sees notifications as
            // enabled.
            notificationState = Preferences.Get("notification_preference", true);

            if (notificationState)
            {
                NotificationTitle = new LocalizedString(() => _localizationResourceManager["ProfileNotificationEnabled"]).Localized;
                NotificationIcon = "icon_notification_ring.png";
            }
            else
            {
                NotificationTitle = new LocalizedString(() => _localizationResourceManager["ProfileNotificationDisabled"]).Localized;
                NotificationIcon = "icon_notification_ring_off.png";
            }
        }

        /// <summary>
        /// Sets the bound flags and images from the saved theme; the image sets match the commands,
        /// black images on the light theme and white ones on the dark theme.
        /// </summary>
        private void InitTheme()
        {
            // A missing preference defaults to "System", and any stored value other than "Light"
            // or "Dark" also takes the default branch.
            var savedTheme = Preferences.Get("theme_preference", "System");

            // Subscribed so the checkbox images can follow the operating system theme while the
            // user has chosen to follow it.
            Application.Current.RequestedThemeChanged += Current_RequestedThemeChanged;

            switch (savedTheme)
            {
                case "Light":
                    LightThemeChecked = true;
                    DarkThemeChecked = false;
                    UseSystemTheme = false;
                    LightThemeSource = "checkbox_checked_black.png";
                    DarkThemeSource = "checkbox_empty_black.png";
                    SystemThemeSource = "icon_toggle_off.png";
                    break;
                case "Dark":
                    LightThemeChecked = false;
                    DarkThemeChecked = true;
                    UseSystemTheme = false;
                    DarkThemeSource = "checkbox_checked_white.png";
                    LightThemeSource = "checkbox_empty_white.png";
                    SystemThemeSource = "icon_toggle_off_dark.png";
                    break;
                default:
                    LightThemeChecked = false;
                    DarkThemeChecked = false;
                    UseSystemTheme = true;
                    SystemThemeSource = "icon_toggle_on.png";

                    // In system mode both checkboxes show empty, drawn in the colour for the
                    // current theme; any requested theme other than Light or Dark leaves the
                    // images as they were.
                    switch (Application.Current.RequestedTheme)
                    {
                        case AppTheme.Light:
                            LightThemeSource = "checkbox_empty_black.png";
                            DarkThemeSource = "checkbox_empty_black.png";
                            break;
                        case AppTheme.Dark:
                            LightThemeSource = "checkbox_empty_white.png";
                            DarkThemeSource = "checkbox_empty_white.png";
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing unless the system theme is being followed, because an explicit Light or
        /// Dark choice already has its own fixed images.
        /// </summary>
        private void Current_RequestedThemeChanged(object sender, AppThemeChangedEventArgs e)
        {
            if (!UseSystemTheme)
                return;

            switch (Application.Current.RequestedTheme)
            {
                case AppTheme.Light:
                    LightThemeSource = "checkbox_empty_black.png";
                    DarkThemeSource = "checkbox_empty_black.png";
                    break;
                case AppTheme.Dark:
                    LightThemeSource = "checkbox_empty_white.png";
                    DarkThemeSource = "checkbox_empty_white.png";
                    break;
            }
        }
        #endregion

        #region Language
        /// <summary>
        /// Switches the culture only when a different language is tapped, then closes the dialog in
        /// either case.
        /// </summary>
        [RelayCommand]
        public void LanguageClicked(LanguageModel model)
        {
            if (Lang.Code != model.Code)
            {
                // The CultureInfo constructor throws CultureNotFoundException for a code the
                // platform does not recognise, before any state has changed.
                var newCulture = new System.Globalization.CultureInfo(model.Code);

                _localizationResourceManager.CurrentCulture = newCulture;

                Lang = model;

                // Title and the notification label are read again after the culture change so they
                // appear in the newly chosen language.
                Title = new LocalizedString(() => _localizationResourceManager["Settings"]).Localized;

                Preferences.Set("language", model.Code);

                // Sets a static flag on DashboardPage so that page can see a language change
                // happened.
                DashboardPage.RequestUpdateDashboardPage = true;

                if (notificationState)
                    NotificationTitle = new LocalizedString(() => _localizationResourceManager["ProfileNotificationEnabled"]).Localized;
                else
                    NotificationTitle = new LocalizedString(() => _localizationResourceManager["ProfileNotificationDisabled"]).Localized;
            }

            CloseLanguageDialog();
        }
        #endregion

        #region Notification
        [RelayCommand]
        public void TurnOnNotification()
        {
            // Saved before the in-memory state so the choice survives a restart even if the dialog
            // callback below throws.
            Preferences.Set("notification_preference", true);

            notificationState = true;

            NotificationTitle = new LocalizedString(() => _localizationResourceManager["ProfileNotificationEnabled"]).Localized;
            NotificationIcon = "icon_notification_ring.png";

            // Throws NullReferenceException if the view never assigned this callback.
            CloseNotificationDialog();
        }

        [RelayCommand]
        public void TurnOffNotification()
        {
            Preferences.Set("notification_preference", false);

            notificationState = false;

            NotificationTitle = new LocalizedString(() => _localizationResourceManager["ProfileNotificationDisabled"]).Localized;
            NotificationIcon = "icon_notification_ring_off.png";

            CloseNotificationDialog();
        }
        #endregion

        #region Theme
        /// <summary>
        /// Mirrors the "Light" branch of InitTheme, then forces the app to the light theme
        /// regardless of the system setting.
        /// </summary>
        [RelayCommand]
        public void LightThemeSelected()
        {
            LightThemeChecked = true;
            DarkThemeChecked = false;
            UseSystemTheme = false;
            LightThemeSource = "checkbox_checked_black.png";
            DarkThemeSource = "checkbox_empty_black.png";
            SystemThemeSource = "icon_toggle_off.png";

            Preferences.Set("theme_preference", "Light");

            Application.Current.UserAppTheme = AppTheme.Light;
        }

        /// <summary>
        /// Mirrors the "Dark" branch of InitTheme, then forces the app to the dark theme.
        /// </summary>
        [RelayCommand]
        public void DarkThemeSelected()
        {
            LightThemeChecked = false;
            DarkThemeChecked = true;
            UseSystemTheme = false;
            DarkThemeSource = "checkbox_checked_white.png";
            LightThemeSource = "checkbox_empty_white.png";
            SystemThemeSource = "icon_toggle_off_dark.png";

            Preferences.Set("theme_preference", "Dark");

            Application.Current.UserAppTheme = AppTheme.Dark;
        }

        /// <summary>
        /// Acts as a toggle: turning system mode off saves the theme the system currently requests
        /// as an explicit choice, and turning it on clears the explicit choice.
        /// </summary>
        [RelayCommand]
        public void SystemThemeSelected()
        {
            if (UseSystemTheme)
            {
                UseSystemTheme = false;
                SystemThemeSource = "icon_toggle_off.png";
                var currentTheme = Application.Current.RequestedTheme;

                // For example, with the system in dark mode the preference becomes "Dark" and the
                // dark checkbox is drawn checked; a requested theme other than Light or Dark saves
                // nothing.
                switch (currentTheme)
                {
                    case AppTheme.Light:
                        Preferences.Set("theme_preference", "Light");
                        LightThemeSource = "checkbox_checked_black.png";
                        DarkThemeSource = "checkbox_empty_black.png";
                        SystemThemeSource = "icon_toggle_off.png";
                        break;
                    case AppTheme.Dark:
                        Preferences.Set("theme_preference", "Dark");
                        DarkThemeSource = "checkbox_checked_white.png";
                        LightThemeSource = "checkbox_empty_white.png";
                        SystemThemeSource = "icon_toggle_off_dark.png";
                        break;
                }
            }
            else
            {
                LightThemeChecked = false;
                DarkThemeChecked = false;
                UseSystemTheme = true;

                Preferences.Set("theme_preference", "System");

                // Unspecified lets the app follow the operating system theme again, and
                // Current_RequestedThemeChanged then keeps the images in step.
                Application.Current.UserAppTheme = AppTheme.Unspecified;

                SystemThemeSource = "icon_toggle_on.png";

                switch (Application.Current.RequestedTheme)
                {
                    case AppTheme.Light:
                        LightThemeSource = "checkbox_empty_black.png";
                        DarkThemeSource = "checkbox_empty_black.png";
                        break;
                    case AppTheme.Dark:
                        LightThemeSource = "checkbox_empty_white.png";
                        DarkThemeSource = "checkbox_empty_white.png";
                        break;
                }
            }
        }
        #endregion

        #region Close
        /// <summary>
        /// Returns to the previous page through the navigation service.
        /// </summary>
        [RelayCommand]
        public async Task Close()
        {
            await _navigationService.GoBackAsync(1,true);
        }
        #endregion
    }
}
