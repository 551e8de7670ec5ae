/*
 * Loads a saved power draft passed in through Shell navigation, shows its fields for editing, and
 * submits it again. ApplyQueryAttributes copies the draft's commissioner IDNP, details and
 * validity period into the view model, builds one editable control per additional field, and works
 * out which period button to check. The view talks back through the public Action fields, which it
 * must assign, and sends the details text through DetailsTextChanged. GoToNextStep deletes the
 * stored draft by its Id, then posts a new template built from the edited values. On success it
 * clears the navigation stack back to the root before opening EPowerMainPage.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MPower.Enums;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Networking;
using ZALREVIA.Payments.Components;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.Controls.Shapes;

namespace ZALREVIA.MPower.ViewModels;

/// <summary>
/// View model for editing draft
/// </summary>
public partial class EditDraftViewModel : BaseViewModel, IQueryAttributable
{
    #region Services
    /// <summary>
    /// Supplied by the constructor and used for going back, for the final navigation and for the
    /// error popup.
    /// </summary>
    private readonly INavigationService _navigationService;
    /// <summary>
    /// Both services are created here rather than passed in; in this class _detailsService only
    /// deletes the draft and _service only posts the rebuilt template.
    /// </summary>
    private readonly PowerDetailsService _detailsService = new();
    private readonly NewPowerService _service = new();
    #endregion

    #region Properties
    [ObservableProperty] 
    NewPowerModel newPower;
    [ObservableProperty]
    bool showAdditionalFields;
    /// <summary>
    /// Holds a translated display string (Translations.Individual or Translations.LegalPerson), not
    /// an enum, and the click handlers compare against it by equality.
    /// </summary>
    [ObservableProperty] string personType;
    [ObservableProperty] bool enableContinue;
    [ObservableProperty] string nameSurname;
    [ObservableProperty] string userIdnp;
    /// <summary>
    /// Seeded from the draft's EmpoweredIdnp and sent as AuthorizedIdn when the power is posted
    /// again.
    /// </summary>
    [ObservableProperty] string commisionerIdnp;  
    [ObservableProperty] bool showCustomDateRange;
    [ObservableProperty] bool continueEnabled;
    [ObservableProperty] bool idnpValid;
    [ObservableProperty] bool dateValid;
    /// <summary>
    /// One entry per additional field, each carrying the field name, the current value and the view
    /// built to edit it.
    /// </summary>
    [ObservableProperty] System.Collections.ObjectModel.ObservableCollection<CustomUiViewField> customTypeViews;
    [ObservableProperty] bool individualAvailable;
    [ObservableProperty] bool legalAvailable;
    /// <summary>
    /// From, Until and Details are copied from the draft in ApplyQueryAttributes and read back in
    /// GoToNextStep; Details changes only through DetailsTextChanged.
    /// </summary>
    public DateTime From;
    public DateTime Until;
    public string Details; 
    /// <summary>
    /// The view must assign these callbacks before they are used, because they are invoked without
    /// a null check: CheckButtonByPeriod from ApplyQueryAttributes, the others from the person-type
    /// commands.
    /// </summary>
    public Action<int> CheckButtonByPeriod;
    /// <summary>
    /// Assigned only in GoToNextStep, just before it is posted.
    /// </summary>
    private PowerTemplateModel _template;
    public Action OpenPersonTypeBottomSheet;
    public Action ClearComissionerIdnp;
    public Action ClosePersonTypeBottomSheet;
    #endregion
    
    #region Constructors
    public EditDraftViewModel(INavigationService navigationService )
    {
        _navigationService = navigationService;
        // This is not awaited, so the stored identity fields fill in after the constructor
        // returns, possibly after ApplyQueryAttributes has already run; a person type the draft
        // set is then kept.
        InitAsync();
    }

    /// <summary>
    /// Reads the signed-in user's identifier and names from secure storage, and a missing value
    /// becomes empty; with both names missing, NameSurname is a single space.
    /// </summary>
    private async Task InitAsync()
    {
        IsBusy = true;
        UserIdnp = await SecureStorage.GetAsync("nameIdentifier") ?? string.Empty;
        var name = await SecureStorage.GetAsync("firstName") ?? string.Empty;
        var surName = await SecureStorage.GetAsync("lastName") ?? string.Empty;
        NameSurname = name + " " + surName;
        PersonType ??= Translations.Individual;
        ContinueEnabled = true;
        IdnpValid = true;
        DateValid = true;
        IsBusy = false;
    }
    
    /// <summary>
    /// Shell calls this with the navigation parameters, and without a "NewPowerModel" entry nothing
    /// changes. The value must be a NewPowerModel, or the cast throws.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (!query.TryGetValue("NewPowerModel", out var value))
        {
            return;
        }

        IsBusy = true;
        NewPower = (NewPowerModel)value;
        CommisionerIdnp = NewPower.EmpoweredIdnp;
        // Must run before the next line, which sets ShowAdditionalFields from the count this call
        // leaves in CustomTypeViews.
        GetCustomFields(NewPower.AdditionalFields);
        ShowAdditionalFields = CustomTypeViews.Count > 0;
        // Sets the two availability flags; the PersonType this call picks is replaced a few lines
        // below by the draft's own person type.
        SetAvailablePersonTypes();
        Details = NewPower.Details;
        From = NewPower.ActiveFrom;
        Until = NewPower.ActiveUntil;
        // Recomputes NewPower.ChosenTimePeriod from the dates, so the lines below that read
        // ChosenTimePeriod have to stay after this call.
        GetPeriodCategory(From, Until);
        PersonType = NewPower.PersonType == PersonTypeEnum.Individual ? Translations.Individual : Translations.LegalPerson;
        // Period code 5 is the custom range, the only code that shows the custom date range.
        ShowCustomDateRange = NewPower.ChosenTimePeriod == 5;
        CheckButtonByPeriod(NewPower.ChosenTimePeriod);
        IsBusy = false;
    }

    /// <summary>
    /// Replaces CustomTypeViews with a new collection and adds one entry per field, in input order;
    /// a field whose type matches no case gets no entry. Each input's change handler writes into
    /// its entry's Value, which GoToNextStep later reads.
    /// </summary>
    private void GetCustomFields(List<CustomFieldValue> newPowerAdditionalFields)
    {
        // Read once, so every label colour in the loop and every theme resource key follows the
        // same theme.
        var isLightTheme = Application.Current.RequestedTheme == AppTheme.Light;
        CustomTypeViews = [];
        foreach (var e in newPowerAdditionalFields)
        {
            // The server writes "null" for a field that was never filled; it is shown empty.
            var stored = e.Value == "null" ? null : e.Value;
            switch (e.Type)
            {
                case CustomFieldTypes.TextString or CustomFieldTypes.MConnectConnection:
                {
                    CustomUiViewField customViewField = new()
                    {
                        FieldName = e.Name,
                        Value = stored,
                    };

                    VerticalStackLayout verticalStackLayout = new()
                    {
                        Spacing = 8,
                        VerticalOptions = LayoutOptions.Start,
                        Children =
                        {
                            new Label()
                            {
                                Text = e.Name,
                                FontSize = 16,
                                TextColor = isLightTheme ? Colors.Black : Colors.White
                            },
                        }
                    };

                    // Starts with the stored text, or empty when the field was never filled.
                    var inputText = new BorderlessEntry()
                    {
                        Text = stored ?? string.Empty,
                        MinimumHeightRequest = 60,
                        FontSize = 16,
                        FontFamily = "Onest",
                        FontAutoScalingEnabled = false,
                        Margin = new Thickness(8,0,8,0)
                    };
                    
                    // Value starts as the stored value, as the entry does, and follows the user's
                    // edits from this handler; the other inputs below do the same.
                    inputText.TextChanged += (_, _) =>
                    {
                        customViewField.Value = inputText.Text;
                    };
                    // Gray stays as the fallback when there is no current application or the theme
                    // resource is missing.
                    var bordercolor = Colors.Gray;
                    if (Application.Current != null)
                    {
                        if (Application.Current.Resources.TryGetValue(isLightTheme ? "Gray0" : "Gray500", out var color))
                        {
                          bordercolor = (Color)color;  
                        }
                    }

                    Border inputFrame = new()
                    {
                        Stroke = Colors.Transparent,
                        StrokeShape = new RoundRectangle()
                        {
                            CornerRadius =30
                        },
                        BackgroundColor = bordercolor,
                        Content = inputText
                    };
                    
                    verticalStackLayout.Children.Add(inputFrame);
                    customViewField.ViewContent = verticalStackLayout;
                    CustomTypeViews.Add(customViewField);
                    break;
                }
                // Multi-line field; AutoSize lets the editor grow in height as text is typed.
                case CustomFieldTypes.TextBox:
                {
                    var editorInput = new Editor
                    {
                        FontSize = 16,
                        FontFamily = "Onest",
                        Text = stored ?? string.Empty,
                        MinimumHeightRequest = 60,
                        FontAutoScalingEnabled = true,
                        AutoSize = EditorAutoSizeOption.TextChanges,
                        Margin = new Thickness(8,0,8,0)
                    };

                    CustomUiViewField customViewField = new()
                    {
                        FieldName = e.Name,
                        Value = stored
                    };

                    VerticalStackLayout verticalStackLayout = new()
                    {
                        Spacing = 8,
                        VerticalOptions = LayoutOptions.Start,
                    };

                    editorInput.TextChanged += (_, _) => { customViewField.Value = editorInput.Text; };
                    var iborderColor = Colors.Gray;
                    if (Application.Current != null)
                    {
                        if (Application.Current.Resources.TryGetValue(isLightTheme?"Gray0":"Gray500", out var color))
                        {
                            iborderColor = (Color)color;
                        }
                    }
                    Border textViewFrame = new()
                    {
                        Stroke = Colors.Transparent,
                        StrokeShape = new RoundRectangle()
                        {
                            CornerRadius = 16,
                        },
                        BackgroundColor = iborderColor,
                        Content = editorInput
                    };
                    verticalStackLayout.Children.Add(new Label
                    {
                        Text = e.Name,
                        FontSize = 16,
                        TextColor = isLightTheme ? Colors.Black : Colors.White
                    });

                    verticalStackLayout.Children.Add(textViewFrame);
                    customViewField.ViewContent = verticalStackLayout;
                    CustomTypeViews.Add(customViewField);
                    break;
                }
                // The visible selector shows the date as dd.MM.yyyy, and a fully transparent date
                // picker in the same grid cell, added after it, sits on top to take the taps.
                case CustomFieldTypes.Data:
                {
                    CustomUiViewField customViewField = new()
                    {
                        FieldName = e.Name,
                        Value = stored
                    };
                    Grid grid = new();
                    Color backgroundColor = Colors.Gray;
                    if (Application.Current != null)
                    {
                        if (Application.Current.Resources.TryGetValue(isLightTheme?"Gray0":"LGray0Dark", out var color))
                        {
                            backgroundColor = (Color)color;
                        }
                    }

                    DefaultSelector dateTimePicker = new()
                    {
                        Typed = DateTime.TryParse(stored, out var date) ? date.ToString("dd.MM.yyyy") : DateTime.Today.ToString("dd.MM.yyyy"),
                        BackgroundColor = backgroundColor,
                        Name = e.Name.Replace(":",""),
                        EndImage = "ic_calendar.png"
                    };
                    
                    BorderlessDatePicker datePicker = new();
                    datePicker.DateSelected += (_,args) =>
                    {
                        // From here Value holds the picked date object, not a string, while the
                        // selector shows it as dd.MM.yyyy text.
                        customViewField.Value = args.NewDate;
                        dateTimePicker.Typed = args.NewDate?.ToString("dd.MM.yyyy");
                    };
                    datePicker.Opacity = 0;
                    
                    grid.Add(dateTimePicker);
                    grid.Add(datePicker);
                    
                    customViewField.ViewContent = grid;
                    CustomTypeViews.Add(customViewField);
                    break;
                }
                case CustomFieldTypes.Checkbox:
                {
                    CustomUiViewField customViewField = new()
                    {
                        FieldName = e.Name,
                        Value = stored
                    };

                    Grid checkBoxGrid = new()
                    {
                        ColumnDefinitions =
                        [
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star }
                        ],
                        ColumnSpacing = 8
                    };

                    // Checked only when the stored value parses as the Boolean true, for example
                    // "True" or "true"; null and any other text leave it unchecked.
                    CheckBox checkBox = new()
                    {
                        IsChecked = bool.TryParse(stored, out var isChecked) && isChecked
                    };

                    // Value becomes a bool once the box is toggled; until then it keeps the stored
                    // string.
                    checkBox.CheckedChanged += (_, _) => { customViewField.Value = checkBox.IsChecked; };

                    checkBoxGrid.Add(checkBox, column: 0);
                    checkBoxGrid.Add(new Label
                    {
                        Text = e.Name,
                        FontSize = 16,
                        TextColor = isLightTheme ? Colors.Black : Colors.White,
                        VerticalOptions = LayoutOptions.Center
                    }, column: 1);

                    customViewField.ViewContent = checkBoxGrid;
                    CustomTypeViews.Add(customViewField);
                    break;
                }

                // Label-only entry with no input and no Value set, yet GoToNextStep still sends an
                // entry for it.
                case CustomFieldTypes.TextLabel:
                {
                    Label label = new()
                    {
                        Text = e.Name,
                        FontSize = 16,
                        TextColor = isLightTheme ? Colors.Black : Colors.White,
                        FontFamily = "Onest"
                    };

                    CustomTypeViews.Add(new CustomUiViewField
                    {
                        ViewContent = label,
                        FieldName = e.Name
                    });
                    break;
                }
            }
        }
    }
    #endregion
    
    #region Navigation
    [RelayCommand]
    private async Task Back()
    {
        // Pops one page off the navigation stack.
        await _navigationService.GoBackAsync(1);
    }

    [RelayCommand]
    private void SelectPersonType()
    {
        OpenPersonTypeBottomSheet();
    }

    /// <summary>
    /// The sheet closes first, so it shuts even when the choice is unchanged. Switching the type
    /// clears the commissioner IDNP through the view callback and in the model, and turns
    /// ContinueEnabled off.
    /// </summary>
    [RelayCommand]
    private void IndividualClicked()
    {
        ClosePersonTypeBottomSheet();
        if (PersonType == Translations.Individual)
        {
            return;
        }

        PersonType = Translations.Individual;
        NewPower.SelectedPower.AuthorizedIsLegal = false;
        ClearComissionerIdnp();
        NewPower.EmpoweredIdnp = "";
        ContinueEnabled = false;
    }
    
    /// <summary>
    /// AllowConcurrentExecutions = false stops the command from starting again while a run is still
    /// awaiting, so a double tap cannot post twice.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = false)]
    private async Task GoToNextStep()
    {
        IsBusy = true;
        // The draft is deleted before its replacement is posted. If deletion fails, nothing is
        // posted and the error popup shows; if the later post fails, the popup shows and the
        // deletion stays in effect.
        var success = await _detailsService.DeletePower(NewPower.Id);
        if (success)
        {
            _template = new PowerTemplateModel()
            {
                ValidTo = Until,
                ValidFrom = From,
                AuthorizedIdn = CommisionerIdnp,
                ServiceProviderId = NewPower.SelectedPower.ServiceProviderId,
                ServiceProviderType = NewPower.SelectedPower.ServiceProviderType,
                AuthorizingIdn = await SecureStorage.GetAsync("nameIdentifier"),
                AuthorizingName = await SecureStorage.GetAsync("firstName") + " " + await SecureStorage.GetAsync("lastName"),
                Mentions = Details,
                CosignersFieldValues = [],
                InformationalFieldValues = [],
                DelegateAuthorizations = [],
                AuthorizedIsLegal = NewPower.SelectedPower.AuthorizedIsLegal,
                AuthorizationTypeId = NewPower.SelectedPower.Value
            };

            _template.AuthorizingContextName = _template.AuthorizingName;
            List<CustomPowerFieldValue> fieldValues = [];

            // Adds one value for every entry in CustomTypeViews, TextLabel entries included, each
            // with Id 0.
            foreach (var field in CustomTypeViews)
            {
                fieldValues.Add(new CustomPowerFieldValue()
                {
                    Id = 0,
                    Value = field.Value,
                    Label = field.FieldName,
                    AuthorizationTypeCustomFieldId = field.FieldId
                });
            }
            
            _template.CustomFieldValues = fieldValues;

            var response = await _service.PostPower(_template);
            IsBusy = false;
            // Counts as success only when there is a response with non-null data; a null response
            // or null data shows the error popup instead.
            if (response is { data: not null })
            {
                var pages = Shell.Current.Navigation.NavigationStack.ToArray();
                
                // Walks from the top of the stack down to index 1 and removes each page, so only
                // the root at index 0 remains before EPowerMainPage is opened.
                for (var i = pages.Length - 1; i > 0; i--)
                {
                    Shell.Current.Navigation.RemovePage(pages[i]);
                }
                
                await _navigationService.GoToAsync("EPowerMainPage");
            }
            else
            {
                ShowSimpleError();
            }
        }
        else
        {
            IsBusy = false;
            ShowSimpleError();
        }
    }

    /// <summary>
    /// Shows a one-button "OK" popup whose message is the BankAccountUpdateFailed translation.
    /// </summary>
    private async Task ShowSimpleError()
    {
        await _navigationService.OpenSimpleConfirmationPopupAsync(string.Empty, "OK", string.Empty, false, Translations.BankAccountUpdateFailed, false);
    }

    /// <summary>
    /// Called by the view; the text is stored as it comes and later sent as Mentions.
    /// </summary>
    public void DetailsTextChanged(string text)
    {
        Details = text;
    }
    
    /// <summary>
    /// Mirrors IndividualClicked for legal persons, but sets AuthorizedIsLegal to true.
    /// </summary>
    [RelayCommand]
    private void LegalPersonClicked()
    {
        ClosePersonTypeBottomSheet();
        if (PersonType == Translations.LegalPerson)
        {
            return;
        }

        PersonType = Translations.LegalPerson;
        NewPower.SelectedPower.AuthorizedIsLegal = true;
        ClearComissionerIdnp();
        NewPower.EmpoweredIdnp = "";
        ContinueEnabled = false;
    }
    #endregion
    #region Methods

    /// <summary>
    /// AllowedPersonType holds integer PersonTypeEnum values. Individual is checked last, so it
    /// wins when both are allowed; when neither is allowed, PersonType keeps its previous value.
    /// </summary>
    private void SetAvailablePersonTypes()
    {
        IndividualAvailable = NewPower.SelectedPower.AllowedPersonType.Contains((int)PersonTypeEnum.Individual);
        LegalAvailable = NewPower.SelectedPower.AllowedPersonType.Contains((int)PersonTypeEnum.Legal);
        if(LegalAvailable )
        {
            PersonType = Translations.LegalPerson;
        }

        if (IndividualAvailable)
        {
            PersonType = Translations.Individual;
        }
    }
    
    /// <summary>
    /// Maps a validity range to a period code: 1, 6, 12 and 36 months give codes 1 to 4, and
    /// anything else gives 5. The months value counts only the difference in year and month, not
    /// the days.
    /// </summary>
    private void GetPeriodCategory(DateTime start, DateTime finish)
    {
        var months = (finish.Year - start.Year) * 12 + finish.Month - start.Month;
        TimeSpan daysDiff = start - finish;
        // Example: from day 15 of month 1 to day 15 of month 7 in the same year gives months 6 and
        // code 2, while a same-day range of 2 months gives 5.
        if (start.Day == finish.Day)
        {
            NewPower.ChosenTimePeriod = months switch
            {
                1 => 1,
                6 => 2,
                12 => 3,
                36 => 4,
                _ => 5
            };
            return;
        }

        // daysDiff is start minus finish, so it is negative whenever finish is later; such a range
        // with differing days ends here with code 5.
        if (daysDiff.Days < 31)
        {
            NewPower.ChosenTimePeriod = 5;
            return;
        }
        
        NewPower.ChosenTimePeriod = months switch
        {
            1 => 1,
            6 => 2,
            12 => 3,
            36 => 4,
            _ => 5
        };
    }
    #endregion
}
