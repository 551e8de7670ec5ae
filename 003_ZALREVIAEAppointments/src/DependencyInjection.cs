/*
 * Registers the appointments module's services with the MAUI app's container: one dashboard items
 * loader as a singleton behind a shared interface, and each page with its view model as transient,
 * so every resolution gets a fresh instance. Pages such as AppointmentsDetailsPage take their view
 * model through the constructor, so both halves of each pair must be registered.
 */
using ZALREVIA.EAppointments.Core;
using ZALREVIA.EAppointments.ViewModels;
using ZALREVIA.EAppointments.ViewModels.Asp;
using ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;
using ZALREVIA.EAppointments.Views;
using ZALREVIA.EAppointments.Views.Asp;
using ZALREVIA.EAppointments.Views.MakeAppointmentsFlow;
using ZALREVIA.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace ZALREVIA.EAppointments;

public static class DependencyInjection
{
	/// <summary>
	/// Returns the same builder so calls can be chained, and must run before the app is built,
	/// because the service collection is read-only once built.
	/// </summary>
	public static MauiAppBuilder AddEAppointmentsModule(this MauiAppBuilder builder)
	{
		// Core
		builder.Services.AddSingleton<IDashboardItemsLoader, EAppointmentsDashboardItemsLoader>();

		// ViewModels
		builder.Services.AddTransient<EAppointmentsMainPage>();
		builder.Services.AddTransient<MainPageViewModel>();

		builder.Services.AddTransient<OrganisationDetailsPage>();
		builder.Services.AddTransient<OrganisationDetailsViewModel>();

		builder.Services.AddTransient<CitizenSelectPage>();
		builder.Services.AddTransient<CitizenSelectViewModel>();

		builder.Services.AddTransient<SelectDateForServicePage>();
		builder.Services.AddTransient<SelectDateForServiceViewModel>();

		builder.Services.AddTransient<CompleteUserDataPage>();
		builder.Services.AddTransient<CompleteUserDataViewModel>();

		builder.Services.AddTransient<AppointmentSuccessfulPage>();
		builder.Services.AddTransient<AppointmentSuccessfulViewModel>();

		builder.Services.AddTransient<AppointmentsDetailsPage>();
		builder.Services.AddTransient<AppointmentsDetailsViewModel>();

		// ViewModels - Asp
		builder.Services.AddTransient<AspServiceOptions>();
		// AspServiceOptions sits under the view models heading but is also registered as a shell
		// route by type, so it is resolved as a page.
		builder.Services.AddTransient<AspServiceOptionsViewModel>();

		builder.Services.AddTransient<SelectAspSlotPage>();
		builder.Services.AddTransient<SelectAspSlotViewModel>();

		builder.Services.AddTransient<AspCompleteUserDataPage>();
		builder.Services.AddTransient<AspCompleteUserDataViewModel>();

		builder.Services.AddTransient<AspAppointmentSuccessfulPage>();
		builder.Services.AddTransient<AspAppointmentSuccessfulViewModel>();

		return builder;
	}
} 
