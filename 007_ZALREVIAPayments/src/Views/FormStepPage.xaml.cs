/*
 * Builds one input control for each form property the view model reports, ties each control's
 * validation to the view model's validity flags and continue state, and on continue gathers the
 * field values for the invoice step. The view model drives the page through two delegates:
 * OnPropertiesFetched fills the layout via UpdatePage, and BackAction runs ClearDataStorage.
 * Selector pickers share their chosen values through DataStorageSingleton under each prop's
 * CustomType key. OnAppearing reads those values back into the pickers, ClearDataStorage pops
 * them, and continue joins them into one value on their MainProp.
 */
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Payments.ViewModels.Forms;
using ZALREVIA.Payments.Views.Forms.CustomControls;
using ZALREVIA.Payments.Views.Forms.Interfaces;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Services.Interfaces;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Payments.Views;

public partial class FormStepPage : ContentPage
{
    /// <summary>
    /// Same object as the BindingContext, kept typed so the page can set validity flags and call
    /// navigation methods directly.
    /// </summary>
    private FormStepViewModel _viewModel;
    /// <summary>
    /// Read on every appearing; CreateView uses it only for the "idn" title, so a field built
    /// before the page first appears sees the default false.
    /// </summary>
    private bool _isJuridical;

    public FormStepPage(FormStepViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
        // Plain assignments, so this page replaces any handler the view model held before rather
        // than adding to it.
        _viewModel.OnPropertiesFetched = UpdatePage;
        _viewModel.BackAction = ClearDataStorage;

        // Runs alongside the OnAppearing override below, which restores picker selections.
        this.Appearing += OnPageAppearing;
    }


    /// <summary>
    /// Removes the stored selection of every selector picker so it is not restored later; the
    /// foreach cast requires every child of stackLayout to be a FormField.
    /// </summary>
    private void ClearDataStorage()
    {
        foreach (FormField label in stackLayout.Children)
        {
            if (label != null && string.Equals(label.GetProp().Type, "selected"))
            {
                var selectedPicker = label as SelectorPicker;

                if (selectedPicker != null)
                {
                    var prop = selectedPicker.GetProp();

                    // A null CustomType falls back to the empty key, matching how OnAppearing
                    // reads and continue builds the items.
                    if (DataStorageSingleton.Instance.Get(prop.CustomType ?? "") != null)
                    {
                        DataStorageSingleton.Instance.Pop(prop.CustomType ?? "");
                    }
                }
            }
        }
    }

    private void OnPageAppearing(object sender, EventArgs e)
    {
        _viewModel.OnPageAppearing();
        
        // The view model treats the sum as invalid until SumInput reports otherwise.
        if (_viewModel.ShowSum)
        {
            _viewModel.SumValid = false;
        }

        SumInput.SetMaxLength(9);
        // Assigned, not added, so repeated appearings leave a single callback; each sum change
        // rechecks every form field silently.
        SumInput.ListenerTextChangedNumberIsValidated = (isValid) =>
        {
            _viewModel.SumValid = isValid;
            _viewModel.FieldsValids = CheckFieldsActive(false);
            _viewModel.EnableContinue();
            SumInput.ValidateWithoutErrorField();
        };

        // Missing preference means non-juridical.
        _isJuridical = Microsoft.Maui.Storage.Preferences.Get("selected_role_juridical", false);
    }

    protected override bool OnBackButtonPressed()
    {
        _viewModel.Back();
        // Returning true consumes the hardware back press, so leaving the page is left to the view
        // model's Back.
        return true;
    }

    /// <summary>
    /// Runs on the main thread because it changes the layout; new fields are appended after any
    /// existing children, which are not cleared.
    /// </summary>
    private void UpdatePage(List<Prop> props)
    {
        MainThread.BeginInvokeOnMainThread(() =>
            {
                if (props != null)
                {
                    foreach (var prop in props)
                    {
                        var fieldView = CreateView(prop);
                        if (fieldView is not null)
                        {
                            stackLayout.Children.Add(fieldView);
                            // The type checks run in order, IdnpInputField, then NameInputField,
                            // then InputField, then DatePickerButton, and the first match decides
                            // which callback is wired.
                            if (fieldView is IdnpInputField)
                            {
                                (fieldView as IdnpInputField).ListenerTextChangedIsValidated = (isValid) =>
                                {
                                    Logg.Log($"IdnpInputField is valid: {isValid}");
                                    _viewModel.IdnpValid = isValid;
                                    _viewModel.FieldsValids = CheckFieldsActive(false);
                                    _viewModel.EnableContinue();
                                    (fieldView as IdnpInputField).ValidateIdnpWithoutError();
                                };
                            }
                            else
                            {
                                var namePicker = fieldView as NameInputField;

                                if (namePicker != null)
                                {
                                    namePicker.ListenerTextChangedIsValidated = (isValid) =>
                                    {
                                        _viewModel.NameValid = isValid;
                                        _viewModel.FieldsValids = CheckFieldsActive(false);
                                        _viewModel.EnableContinue();
                                        namePicker.IsNameValidWithoutError();
                                    };
                                }
                                else
                                {
                                    var inputField = fieldView as InputField;

                                    if (inputField != null)
                                    {
                                        // The limit is 50 characters unless the prefilled value is
                                        // longer, e.g. a 60-character value gives a limit of 60,
                                        // so existing text fits.
                                        inputField.SetMaxLength(
                                            inputField.Value != null && inputField.Value.Length > 50
                                            ? inputField.Value.Length :
                                            50);
                                        inputField.ListenerTextChangedStringIsValidated = (isValid) =>
                                        {
                                            // The value that remains is the result of
                                            // CheckFieldsActive on the next line, which covers
                                            // every field and not just this one.
                                            _viewModel.FieldsValids = isValid;
                                            _viewModel.FieldsValids = CheckFieldsActive(false);
                                            _viewModel.EnableContinue();
                                        };
                                    }
                                    else if (fieldView is DatePickerButton datePicker)
                                    {
                                        // Date pickers share FieldTextChanged, which ignores the
                                        // flag and rechecks all fields.
                                        datePicker.ListenerTextChangedStringIsValidated = FieldTextChanged;
                                    }
                                }
                            }
                        }
                    }
                }

                // SumInput is not built from a form prop, so it gets a ShortProp with every field
                // empty.
                if (_viewModel.ShowSum)
                {
                    SumInput.Prop = new ShortProp()
                    {
                        DisplayName = "",
                        PropId = "",
                        FieldType = "",
                        FieldId = "",
                        FieldName = "",
                    };
                }
            }
        );
    }

    /// <summary>
    /// Puts each selector picker's stored value back into the picker, so a selection survives the
    /// page appearing again.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();

        foreach (FormField label in stackLayout.Children)
        {
            if (label != null && string.Equals(label.GetProp().Type, "selected"))
            {
                var selectedPicker = label as SelectorPicker;

                if (selectedPicker != null)
                {
                    var prop = selectedPicker.GetProp();

                    if (DataStorageSingleton.Instance.Get(prop.CustomType ?? "") != null)
                    {
                        // A stored value that is not a string reaches SetSelectedValue as null.
                        var selectedValue = DataStorageSingleton.Instance.Get(prop.CustomType ?? "") as string;
                        selectedPicker.SetSelectedValue(selectedValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps prop.Type to a control; unknown types return null and UpdatePage skips them. "upid",
    /// "idn" and "fiscalCode" all build an IdnpInputField prefilled from the view model.
    /// </summary>
    private View? CreateView(Prop prop)
    {
        switch (prop.Type)
        {
            case "CustomerName":
                return new NameInputField
                {
                    Title = prop.DisplayName,
                    Name = _viewModel.CustomerName,
                    Prop = GetShortProp(prop)
                };
            case "number":
                return new InputField
                {
                    KeyboardType = Keyboard.Numeric,
                    Title = prop.DisplayName,
                    Prop = GetShortProp(prop)
                };
            case "string":
                return new InputField
                {
                    Title = prop.DisplayName,
                    Prop = GetShortProp(prop)
                };
            case "CustomerType":
                return new PersonTypePicker
                {
                    Prop = GetShortProp(prop)
                };
            case "upid":
                return new IdnpInputField
                {
                    Idnp = _viewModel.Idnp,
                    Title = prop.DisplayName,
                    Prop = GetShortProp(prop)
                };
            // For a juridical role the title becomes Translations.Idno instead of the prop's own
            // display name.
            case "idn":
                return new IdnpInputField
                {
                    Idnp = _viewModel.Idnp,
                    Title = _isJuridical ? Translations.Idno : prop.DisplayName,
                    Prop = GetShortProp(prop)
                };
            case "fiscalCode":
                return new IdnpInputField
                {
                    Idnp = _viewModel.Idnp,
                    Title = prop.DisplayName,
                    Prop = GetShortProp(prop)
                };
            case "selected":
                return new SelectorPicker
                {
                    Title = prop.DisplayName,
                    Prop = GetShortProp(prop)
                };
            case "Email":
                return new EmailInputField
                {
                    Prop = GetShortProp(prop)
                };
            case "locality":
                return new LocalityPicker
                {
                    Prop = GetShortProp(prop)
                };
            case "DateAndHour":
                return new DatePickerButton
                {
                    Prop = GetShortProp(prop)
                };
            // Built the same way as "CustomerName".
            case "Name":
                return new NameInputField
                {
                    Title = prop.DisplayName,
                    Name = _viewModel.CustomerName,
                    Prop = GetShortProp(prop)
                };
        }

        return null;
    }

    /// <summary>
    /// The isValid argument is not used; validity is always recomputed across the whole layout.
    /// </summary>
    [RelayCommand]
    private void FieldTextChanged(bool isValid)
    {
        _viewModel.FieldsValids = CheckFieldsActive(false);
        _viewModel.EnableContinue();
    }

    /// <summary>
    /// Continue handler: validates with errors shown, and the sum is checked only when the view
    /// model has a single beneficiary; nothing happens if either check fails.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        List<Prop> properties = new List<Prop>();
        List<CustomSelectedItem> selectedItems = new List<CustomSelectedItem>();

        var areFieldsActive = CheckFieldsActive(true);
        var sumIsValid = true;
        if (_viewModel.SingleBeneficiary != null)
        {
            sumIsValid = SumInput.ValidateField();
        }

        if (areFieldsActive && sumIsValid)
        {
            Prop? combinedProps = null;

            foreach (FormField label in stackLayout.Children)
            {
                // Selector pickers are collected apart from the other fields; every other child
                // contributes its own prop directly.
                if (label != null && string.Equals(label.GetProp().Type, "selected"))
                {
                    var selectedPicker = label as SelectorPicker;

                    if (selectedPicker != null)
                    {
                        var prop = selectedPicker.GetProp();
                        selectedItems.Add(new CustomSelectedItem() { Type = prop.CustomType, Value = prop.Value });

                        // Selector values are joined with spaces in layout order, e.g. "A", then
                        // "B", gives "A B".
                        if (combinedProps == null)
                        {
                            combinedProps = prop;
                            combinedProps.Value = prop.Value;
                        }
                        else
                        {
                            combinedProps.Value = combinedProps.Value + " " + prop.Value;
                        }
                    }
                }
                else
                {
                    properties.Add(label.GetProp());
                }
            }


            // Only the first selector's MainProp, carrying the joined value, goes into properties;
            // the separate selections travel in selectedItems.
            if (combinedProps != null)
            {
                Prop valueProp = combinedProps.MainProp as Prop;
                valueProp.Value = combinedProps.Value;

                properties.Add(valueProp);

            }

            // The sum stays 0 unless SumInput validates, and commas become dots before parsing,
            // e.g. "12,50" is parsed from "12.50".
            var sum = 0.0M;
            if (SumInput.ValidateField())
            {
                sum = ParsersUtils.ParseStringDecimal(SumInput.GetProp().Value.Replace(",", "."));
            }

            Animations.FadeIn(Continue, 300);
            // Navigation starts right after the fade is started; the fade is not awaited.
            _viewModel.GoToFormInvoicePage(properties, sum, selectedItems);
        }
    }

    /// <summary>
    /// Validates every child, with no early exit, so each field updates its own state. With
    /// toShowError true it scrolls only to the first invalid field, e.g. valid, invalid, invalid
    /// scrolls to the second one and returns false. Each child is cast to FormField, so every child
    /// must be one.
    /// </summary>
    private bool CheckFieldsActive(bool toShowError)
    {
        var shouldShowError = toShowError;

        var result = true;
        foreach (View comp in stackLayout.Children)
        {
            var formField = comp as FormField;

            var isValid = toShowError ? formField.ValidateField() : formField.ValidateWithoutErrorField();

            if (!isValid)
            {
                if (shouldShowError)
                {
                    // The scroll is started but not awaited, so validation of the remaining fields
                    // continues at once.
                    FieldScroll.ScrollToAsync(comp, ScrollToPosition.Start, animated: true);
                    shouldShowError = false;
                }
            }

            // isValid is computed before this line, so later fields are still validated after an
            // earlier one fails.
            result = result && isValid;
        }

        return result;
    }

    /// <summary>
    /// Only animates the back button; the navigation back is not triggered here.
    /// </summary>
    private void TapGestureRecognizer_Tapped_1(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(BackButton, 250);
    }

    /// <summary>
    /// Copies a Prop into the ShortProp controls use: Name becomes FieldName, Id becomes FieldId,
    /// Type becomes FieldType, and PropId is left empty.
    /// </summary>
    private ShortProp GetShortProp(Prop prop)
    {
        return new ShortProp()
        {
            DisplayName = prop.DisplayName,
            FieldName = prop.Name,
            PropId = "",
            FieldId = prop.Id,
            FieldType = prop.Type,
            ListToSelect = prop.ListToSelect,
            MainProp = prop.MainProp,
            CustomType = prop.CustomType
        };
    }
}
