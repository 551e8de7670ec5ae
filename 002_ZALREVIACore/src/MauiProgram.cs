/*
 * Builds the MAUI application by chaining platform features, fonts, localization and plugins onto
 * one builder. It then registers core services and every feature module in the dependency
 * container, builds the app and hands it to AuthenticationManager. All registrations must happen
 * before Build, because the container is fixed afterwards.
 */
using ZALREVIA.Core.ZalreviaSign;
using ZALREVIA.Core.Extensions;
using ZALREVIA.Core.Services;
using ZALREVIA.Core.Views;
using ZALREVIA.Compensation;
using ZALREVIA.Documents;
using ZALREVIA.Shared;
using ZALREVIA.Documents.Common.Handlers.SearchBarHandlers;
using ZALREVIA.EAppointments;
using ZALREVIA.EHealth;
using ZALREVIA.MPower;
using ZALREVIA.MyData;
using ZALREVIA.Payments;
using ZALREVIA.Profile;
using ZALREVIA.PublicServices;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Services;
using ZALREVIA.Shared.Singletons;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.LifecycleEvents;
using CommunityToolkit.Maui;
using Plugin.LocalNotification;
using Plugin.Maui.ScreenSecurity;
using SkiaSharp.Views.Maui.Controls.Hosting;
using ZXing;
using ZXing.Net.Maui.Controls;
using CommunityToolkit.Maui.Core.Handlers;
using System.Globalization;
using ZALREVIA.Core.Utils;
using LocalizationResourceManager.Maui;

namespace ZALREVIA.Core;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.ConfigureEssentials(essentials =>
			{
				essentials.UseVersionTracking();
			})
			.AddAppSettings()
			.AddHttpClient()
			.AddLoggingLibrary()
			.AddMauiHandlers()
			.ConfigureLifecycleEvents(lifecycle =>
			{
			})
			.UseLocalizationResourceManager(settings =>
			{
				// The stored "language" preference, which LoadingPage writes, takes priority. On
				// first launch the device's two-letter code is used instead, for example "ru" on a
				// Russian device.
				var retrievedLanguage = Preferences.Get("language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
				settings.InitialCulture(new CultureInfo(retrievedLanguage));
				settings.RestoreLatestCulture(true);
				settings.AddResource(Translations.ResourceManager);
			})
			.ConfigureFonts(fonts =>
			{
				// The second argument of each AddFont is the alias that FontFamily values refer
				// to.
				fonts.AddFont("OnestRegular.tff", "Onest");
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
				fonts.AddFont("OnestMedium.ttf", "OnestMedium");
				fonts.AddFont("OnestBold.ttf", "OnestBold");
				fonts.AddFont("MaterialIcons-Regular.ttf", "MaterialIconsRegular");
				fonts.AddFont("ionicons.ttf", "ionicons");
				fonts.AddFont("zallelio_icons.ttf", "ZallelioIcons");
			})
			.UseMauiCommunityToolkit()
			.UseLocalNotification()
			.UseBarcodeReader()
			.UseSkiaSharp();
		// Transient gives each consumer a new QrService, while the singletons below are shared for
		// the app's lifetime.
		builder.Services.AddTransient<IQrService, QrService>();
		builder.Services.AddSingleton<IAppLinkCentre, AppLinkCentre>();
		builder.Services.AddSingleton(SemanticScreenReader.Default);
		builder.Services.AddSingleton<IQrDataHandler, ZalreviaSignQrDataHandler>();
		builder.Services.AddPages();
		builder.AddSharedModule();
		builder.AddDocumentsModule();
		builder.AddPaymentsModule();
		builder.AddEHealthModule();
		builder.AddMyDataModule();
		builder.AddProfileModule();
		builder.AddPublicServicesModule();
		builder.AddMPowerModule();
		builder.AddEAppointmentsModule();
		builder.AddCompensationModule();
		// This is registered after the modules, so if a module also registers IScreenSecurity,
		// this instance is the one resolved.
		builder.Services.AddSingleton<IScreenSecurity>(ScreenSecurity.Default);

		SearchBarAppearanceHandler.Apply();
		var app = builder.Build();
		// Set after Build so that AuthenticationManager receives the finished app, including its
		// service provider.
		AuthenticationManager.ZalreviaApp = app;

		return app;
	}
}
