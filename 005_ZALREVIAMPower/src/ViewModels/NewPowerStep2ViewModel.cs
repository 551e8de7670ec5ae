/*
 * Drives the second step of creating a power. On construction it reads the user's identity from
 * secure storage and loads the power templates once. A search box filters the templates, and the
 * user picks one, either from the list or one passed in by navigation. That choice sets which
 * person types are offered and a default, and continuing sends a NewPowerModel to step 3. The view
 * must set the three bottom-sheet actions before their commands run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.MPower.Views;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using System.Collections.ObjectModel;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.MPower.ViewModels;
public partial class NewPowerStep2ViewModel : BaseViewModel, IQueryAttributable
{
	#region Fields
	readonly MainMPowerService _service = new();
	readonly INavigationService _navigationService;

	[ObservableProperty]
	ShortPowerModel selectedPower;
	[ObservableProperty]
	ObservableCollection<ShortPowerModel> powers = [];
	[ObservableProperty]
	bool showNoResults;
	[ObservableProperty]
	string personType;
	[ObservableProperty]
	bool enableContinue;
	[ObservableProperty]
	string nameSurname;
	[ObservableProperty]
	string userIdnp;
	[ObservableProperty]
	string commisionerIdnp;
	/// <summary>
	/// The commands invoke these without a null check, so an unassigned action throws
	/// NullReferenceException when its command runs.
	/// </summary>
	public System.Action OpenPersonTypeBottomSheet;
	public System.Action ClosePersonTypeBottomSheet;
	public System.Action ClearCustomerIdnxValue;
	[ObservableProperty]
	bool individualAvailable;
	[ObservableProperty]
	bool legalAvailable;

	/// <summary>
	/// Keeps the full unfiltered template list, while Powers is replaced by filtered copies built
	/// from it.
	/// </summary>
	List<ShortPowerModel> _allPowers = [];
	public PersonTypeEnum PersonSelected = PersonTypeEnum.Individual;
	#endregion

	#region Constructor
	public NewPowerStep2ViewModel(INavigationService navigationService)
	{
		_navigationService = navigationService;
		// Not awaited, so the constructor returns while loading continues, and errors are caught
		// and logged inside.
		GetPowerTemplates();
	}
	#endregion

	#region Methods
	async Task GetPowerTemplates()
	{
		IsBusy = true;
		try
		{
			UserIdnp = await SecureStorage.GetAsync("nameIdentifier") ?? string.Empty;
			string fName = await SecureStorage.GetAsync("firstName") ?? string.Empty;
			string fLast = await SecureStorage.GetAsync("lastName") ?? string.Empty;
			NameSurname = fName + " " + fLast;
			var result = await _service.GetPowerTemplates();
			if (result != null && result.data != null)
			{
				foreach (var item in result.data)
				{
					Powers.Add(item);
					_allPowers.Add(item);
				}
			}
			else
			{
				Logg.Log("Poor json");
			}
		}
		catch (Exception ex)
		{
			Logg.Log(ex.Message);
		}
		finally
		{
			IsBusy = false;
			// Continue is disabled after loading whether it succeeded or failed.
			EnableContinue = false;
		}
	}
	#endregion

	#region Commands
	[RelayCommand]
	void SearchTextChanged(string searchQuery)
	{
		if (string.IsNullOrEmpty(searchQuery))
		{
			// If search query is empty, show all items
			Powers = new ObservableCollection<ShortPowerModel>(_allPowers);
			ShowNoResults = false;
		}
		else
		{
			// Filter based on the search query
			Powers = new ObservableCollection<ShortPowerModel>(
				_allPowers.Where(item => item.Label.Contains(searchQuery, StringComparison.InvariantCultureIgnoreCase)).ToList()
			);
			// A query that no label contains, ignoring case, yields an empty collection and shows
			// the no-results state.
			ShowNoResults = Powers.Count == 0;
		}
	}

	[RelayCommand]
	void ItemSelected(ShortPowerModel model)
	{
		SelectedPower = model;
		SetAvailablePersonTypes();
	}

	[RelayCommand]
	async Task Back()
	{
		await _navigationService.GoBackAsync(1, true);
	}

	[RelayCommand]
	void SelectPersonType()
	{
		OpenPersonTypeBottomSheet();
	}

	[RelayCommand]
	void IndividualClicked()
	{
		PersonType = Translations.Individual;
		PersonSelected = PersonTypeEnum.Individual;
		ClearCustomerIdnxValue();
		ClosePersonTypeBottomSheet();
	}

	[RelayCommand]
	void LegalPersonClicked()
	{
		PersonType = Translations.LegalPerson;
		PersonSelected = PersonTypeEnum.Legal;
		ClearCustomerIdnxValue();
		ClosePersonTypeBottomSheet();
	}

	[RelayCommand]
	async Task GoToNextStep()
	{
		// SelectedPower must already be set, through ItemSelected or query attributes, or reading
		// IsFreeForm throws.
		NewPowerModel newPowerModel = new()
		{
			SelectedPower = SelectedPower,
			PersonType = PersonSelected,
			AuthorizedIsLegal = PersonSelected == PersonTypeEnum.Legal,
			EmpoweredIdnp = CommisionerIdnp,
			IsFreeForm = SelectedPower.IsFreeForm
		};
		var dictionaryParam = new Dictionary<string, object>
			{
				{ "NewPowerModel", newPowerModel }
			};
		await _navigationService.GoToAsync(nameof(NewPowerStep3Page), dictionaryParam, true);
	}
	#endregion

	#region Helpers
	public void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		// Without this key the current selection and person types stay unchanged.
		if (!query.TryGetValue("ShortPowerModel", out var param))
			return;

		SelectedPower = (ShortPowerModel)param;
		SetAvailablePersonTypes();
	}

	void SetAvailablePersonTypes()
	{
		// Code 1 means individual and code 2 means legal, matching the two click handlers.
		IndividualAvailable = SelectedPower.AllowedPersonType.Contains(1);
		LegalAvailable = SelectedPower.AllowedPersonType.Contains(2);
		if (LegalAvailable)
		{
			PersonType = Translations.LegalPerson;
			PersonSelected = PersonTypeEnum.Legal;
		}
		// Checked after legal, so Individual becomes the default when both are allowed. When
		// neither is allowed, the previous PersonType and PersonSelected remain.
		if (IndividualAvailable)
		{
			PersonType = Translations.Individual;
			PersonSelected = PersonTypeEnum.Individual;
		}
	}
	#endregion
}
