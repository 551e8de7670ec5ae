/*
 * View model for a vehicle details page: navigation passes a VehicleModel under the "model" query
 * key, which sets Model and a "Make Model" title; two commands toggle action-panel flags, and
 * Close goes back one level.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZALREVIA.MyData.Views.Vehicles.Details;

public partial class VehicleDetailsViewMoel : BaseViewModel, IQueryAttributable {
	private readonly INavigationService _navigationService;
	public VehicleDetailsViewMoel(INavigationService navigationService) {
	_navigationService = navigationService;
	}
	[ObservableProperty]
	string title = "";
	[ObservableProperty]
	bool actionsOpen;
	[ObservableProperty]
	bool actionsRCAOpen;
	[ObservableProperty]
	VehicleModel model = new VehicleModel();
	public void ApplyQueryAttributes(IDictionary<string, object> query) {
		
		// Without a "model" key, Model and Title keep their current values; a value that is not a
		// VehicleModel makes the cast throw.
		if (query.TryGetValue("model", out var value)) {
			Model = (VehicleModel)value;
			// For example, Make "Fiat" and Model "Panda" give "Fiat Panda".
			Title = $"{Model.Make} {Model.Model}";
		}
	}

	[RelayCommand]
	private void OpenActions() {
		// Each call flips the flag, so this one command both opens and closes the panel.
		ActionsOpen = !ActionsOpen;
	}
	[RelayCommand]
	private void OpenRcaActions() {
		ActionsRCAOpen = !ActionsRCAOpen;
	}

	[RelayCommand]
	private async Task Close() {
		await _navigationService.GoBackAsync(levels: 1);
	}
}
