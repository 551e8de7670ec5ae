/*
 * Startup routing page that chooses the first real screen each time it appears. If the terms have
 * not been accepted, it sets the UI language and opens onboarding. A signed-in user with a stored
 * PIN hash goes to PinPage, a signed-in user without one is logged out and sent to the dashboard,
 * and anyone else goes straight to the dashboard.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Interfaces.Services;
using ZALREVIA.MyData.Src.Utils;
using ZALREVIA.Shared.Pages;
using ZALREVIA.Shared.Utility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System.Globalization;
using LocalizationResourceManager.Maui;

namespace ZALREVIA.Core.Views;

public partial class LoadingPage : ContentPage
{
	private readonly INavigationService _navigationService;
	private readonly IAuthenticationService _authenticationService;
	private readonly IPinService _pinService;
	private readonly IServiceScopeFactory _scopeFactory;
	private readonly ILocalizationResourceManager _localizationResourceManager;

	public LoadingPage(INavigationService navigationService, IAuthenticationService authenticationService,
		IPinService pinService, IServiceScopeFactory scopeFactory, ILocalizationResourceManager localizationResourceManager)
	{
		InitializeComponent();
		_navigationService = navigationService;
		_authenticationService = authenticationService;
		_pinService = pinService;
		_scopeFactory = scopeFactory;
		_localizationResourceManager = localizationResourceManager;
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();
		Logg.Log("   -----------------Loading page appearing------------------------  ");
		await GoToTheNextPage();
	}

	private void SetSystemLanguage()
	{
		var preferredLanguage = GetPreferredLanguage();

		// Only English, Russian and Romanian are offered, and any other device language, such as
		// "de", falls back to "ro".
		switch (preferredLanguage)
		{
			case "en":
			case "ru":
			case "ro":
				break;
			default:
				preferredLanguage = "ro";
				break;
		}

		_localizationResourceManager.CurrentCulture = new CultureInfo(preferredLanguage);
		// Setting this flag tells the dashboard to refresh. The saved "language" preference is
		// read back by MauiProgram at the next launch.
		DashboardPage.RequestUpdateDashboardPage = true;
		Preferences.Set("language", preferredLanguage);
	}

	private async Task GoToTheNextPage()
	{
		if (!TermsAccepted)
		{
			SetSystemLanguage();
			await _navigationService.GoToAsync("//OnboardingPage", true);
		}
		else if (await _authenticationService.IsAuthenticated())
		{
			// A session with no stored PIN hash is not resumed: stored credentials are wiped
			// before the dashboard opens.
			if (string.IsNullOrEmpty(await SecureStorage.GetAsync("pinHash")))
			{
				await LogOut();
				await _navigationService.GoToAsync("//DashboardPage", true);
			}
			else
			{
				await _navigationService.GoToAsync("//PinPage", true);
			}
		}
		else
		{
			await _navigationService.GoToAsync("//DashboardPage", true);
		}
	}

	private async Task LogOut()
	{
		MyDataSummary.ClearData();
		SecureStorage.Remove("company_data");
		SecureStorage.Remove("selected_role");
		Preferences.Remove("selected_role_juridical");
		Preferences.Remove("has_company");
		SecureStorage.Remove("access_token");
		SecureStorage.Remove("refresh_token");
		SecureStorage.Remove("nameIdentifier");
		SecureStorage.Remove("firstName");
		SecureStorage.Remove("lastName");

		// A fresh scope lets scoped cleanup services be resolved and disposed along with it. They
		// run one at a time in registration order, and an exception in one of them stops the rest.
		using (var scope = _scopeFactory.CreateScope())
		{
			var cleanupServices = scope.ServiceProvider.GetServices<ICleanupService>();

			foreach (var cleanupService in cleanupServices)
			{
				await cleanupService.CleanUpAsync();
			}
		}
	}

	private string GetPreferredLanguage()
	{
		return System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
	}

	/// <summary>
	/// A missing key reads as false, so a first launch always goes to onboarding.
	/// </summary>
	private bool TermsAccepted => Preferences.Get("general.termsAndConditionsAccepted", false);
}
