/*
 * Builds an editable form from a fetched payment template and gathers the edited values back when
 * saving. When the view model reports a fetched template through UpdatePage, invoice properties
 * become controls in stackLayout and service orders become numeric fields in BeneficiariesStack,
 * with CreateView choosing each control by property type. On save, the view model's callback runs
 * SaveClicked, which validates both stacks, folds every "selected" field into one combined
 * property and hands props and services to the view model. Each time the page appears, selector
 * pickers are refreshed from values kept in DataStorageSingleton under their CustomType.
 */
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Payments.ViewModels.Templates;
using ZALREVIA.Payments.Views.Forms.CustomControls;
using ZALREVIA.Payments.Views.Forms.Interfaces;
using ZALREVIA.Shared.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace ZALREVIA.Payments.Views.Templates;

public partial class TemplatesDetailsPage : ContentPage
{
    private TemplatesDetailsViewModel _viewModel;
    
    public TemplatesDetailsPage(TemplatesDetailsViewModel viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;
        BindingContext = viewModel;
        // These two delegates are how the view model reaches back into the page: a fetched
        // template turns into fields, and a save request is answered with the collected values.
        viewModel.OnTemplateFetched = UpdatePage;
        viewModel.OnSaveClicked = SaveClicked;
        Appearing += OnPageAppearing;
    }

    private void OnPageAppearing(object sender, EventArgs e)
    {
        _viewModel.OnPageAppearing();
        // The loop casts each child to FormField, so every control placed in stackLayout must
        // derive from FormField or the cast throws InvalidCastException.
        foreach (FormField field in stackLayout.Children)
        {
            if (field != null)
            {
                if (string.Equals(field.GetProp().Type, "selected"))
                {
                    if (field as SelectorPicker is { } selected)
                    {
                        var prop = selected.GetProp();
                        // A value stored under the picker's CustomType (or under the empty string
                        // when CustomType is null) overrides its selection; with nothing stored
                        // the selection stays, and a non-string value reaches SetSelectedValue as
                        // null.
                        if (DataStorageSingleton.Instance.Get(prop.CustomType ?? "") != null)
                        {
                            var value = DataStorageSingleton.Instance.Get(prop.CustomType ?? "") as string;
                            selected.SetSelectedValue(value);
                        }
                    }
                }
            }
        }
    }

    public void UpdatePage(PaymentTemplate template)
    {
        // Controls are created and added inside BeginInvokeOnMainThread, so the layout is changed
        // on the UI thread whichever thread raised the callback.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Fields are appended to whatever the stacks already hold; nothing is cleared first.
            LoadInvoiceProperties(template.InvoiceProperties);
            LoadServices(template.ServiceOrders);
        });
    }

    private void LoadInvoiceProperties(List<InvoiceProperty> props)
    {
        if (props != null)
        {
            foreach (var prop in props)
            {
                // A property whose type CreateView does not know yields null and is skipped.
                var view = CreateView(prop);
                if (view != null)
                {
                    stackLayout.Children.Add(view);
                    if (view is PersonTypePicker personTypePicker)
                    {
                        // The stored value is an integer string; a null or non-numeric value
                        // leaves the picker as it is.
                        if (int.TryParse(prop.Value, out var customerType))
                        {
                            personTypePicker.HandleTap(customerType);
                        }
                    }
                    else if(view is IdnpInputField idnpInputField)
                    {
                        // Running validation as soon as the field is added makes the state of its
                        // prefilled value show without user input.
                        idnpInputField.ValidateIdnp();
                    }
                    else if(view is NameInputField nameInputField)
                    {
                        nameInputField.IsNameValid();
                    }
                    else if (view is SelectorPicker selectorPicker)
                    {
                        selectorPicker.SetSelectedValue(prop.Value);
                    }
                }
            }
        }
    }
    
    private void LoadServices(List<ServiceOrder> serviceOrders)
    {
        // A null or empty list adds nothing.
        if (serviceOrders != null && serviceOrders.Count() > 0)
        {
            foreach (var serviceOrder in serviceOrders)
            {
                // The formatted text is used only to size the field's maximum length; the field's
                // own value is Amount.ToString().
                string amount = ParsersUtils.FormatDecimal(serviceOrder.Amount);
                // Each order becomes a synthetic "number" property whose Id and PropId carry the
                // order id and service id, so GetServices can rebuild the ServiceOrder from the
                // field.
                var view = CreateView(new InvoiceProperty
                {
                    DisplayName = serviceOrder.ServiceName, Name = serviceOrder.ServiceName, Id = serviceOrder.Id,
                    Type = "number", PropId = serviceOrder.ServiceId, Value = serviceOrder.Amount.ToString()
                });

                // With Type "number", CreateView returns an InputField, so this cast holds.
                var inputView = (InputField)view!;
                if (view is InputField inputField && string.Equals(inputField.GetProp().Type, "number"))
                {
                    // The limit is at least 9 characters and grows to fit the formatted amount: a
                    // 6-character amount gets 9, a 13-character amount gets 13.
                    inputField.SetMaxLength(amount.Length > 9 ? amount.Length : 9);
                }
                BeneficiariesStack.Children.Add(inputView);
            }
        }
    }
    
    /// <summary>
    /// The match on the type string is case-sensitive; "number" and "string" differ only by the
    /// numeric keyboard, the three identifier types share IdnpInputField, and any other type
    /// returns null.
    /// </summary>
    private View CreateView(InvoiceProperty prop)
    {
        switch (prop.Type)
        {
            // Unlike the plain "Name" case below, this field is also prefilled with the view
            // model's CustomerName.
            case "CustomerName":
                return new NameInputField
                {
                    Title = prop.DisplayName, Prop = GetShortProp(prop), Name = _viewModel.CustomerName, Value = prop.Value
                };
            case "number":
                return new InputField
                {
                    KeyboardType = Keyboard.Numeric, Title = prop.DisplayName, Prop = GetShortProp(prop),
                    Value = prop.Value
                };
            case "selected":
                return new SelectorPicker
                {
                    Title = prop.DisplayName, Prop = GetShortProp(prop), Value = prop.Value
                };
            case "string":
                return new InputField
                {
                    Title = prop.DisplayName, Prop = GetShortProp(prop), Value = prop.Value
                };
            // No stored value is passed to this picker or to DatePickerButton;
            // LoadInvoiceProperties sets the person type afterwards through HandleTap.
            case "CustomerType":
                return new PersonTypePicker
                {
                    Prop = GetShortProp(prop)
                };
            case "upid":
            case "idn":
            case "fiscalCode":
                return new IdnpInputField
                {
                    Idnp = _viewModel.Idnp, Title = prop.DisplayName, Prop = GetShortProp(prop), Value = prop.Value
                };
            case "Email":
                return new EmailInputField
                {
                    Prop = GetShortProp(prop), Value = prop.Value
                };
            case "locality":
                return new LocalityPicker
                {
                    Prop = GetShortProp(prop), Value = prop.Value
                };
            case "DateAndHour":
                return new DatePickerButton
                {
                    Prop = GetShortProp(prop)
                };
            case "Name":
                return new NameInputField()
                {
                    Prop = GetShortProp(prop), Value = prop.Value
                };
            default:
                return null;
        }
    }

    /// <summary>
    /// The border is filled with the HumanWhite resource on a dark theme or HumanBlack otherwise
    /// when checked; if that resource is missing, the previous color stays.
    /// </summary>
    private void SaveChangesTapped(object sender, EventArgs e)
    {
        _viewModel.SaveChanges = !_viewModel.SaveChanges;
        bool isDarkTheme = Application.Current.RequestedTheme == AppTheme.Dark;
        if (_viewModel.SaveChanges)
        {
            if (Application.Current.Resources.TryGetValue(isDarkTheme ? "HumanWhite" : "HumanBlack", out var value))
            {
                SaveChangesBorder.BackgroundColor = (Color)value;
            }
        }
        else
            SaveChangesBorder.BackgroundColor = Colors.Transparent;
        SaveChangesCheckmark.IsVisible = _viewModel.SaveChanges;
    }

    private void SaveClicked(bool save)
    {
        // GetProps runs before GetServices, so the property fields are validated and collected
        // first, then the services.
        _viewModel.Saved(GetProps(), GetServices());
    }

    private List<Prop> GetProps()
    {
        var list = new List<Prop>();
        var customItems = new List<CustomSelectedItem>();
        // If any field fails validation, no props are returned, yet CustomizedProps is still
        // overwritten below, with an empty list.
        if (ValidateFields(stackLayout.Children))
        {
            Prop customer = null;
            foreach (FormField field in stackLayout.Children)
            {
                if (field != null)
                {
                    // All "selected" fields merge into one value: the first one's Prop becomes the
                    // accumulator and later values are appended after a space, so values "A" and
                    // "B" give "A B".
                    if (string.Equals(field.GetProp().Type, "selected"))
                    {
                        var prop = field.GetProp();
                        customItems.Add(new CustomSelectedItem()
                        {
                            Type = prop.CustomType,
                            Value = prop.Value
                        });
                        
                        if (customer == null)
                        {
                            customer = prop;
                            customer.Value = prop.Value;
                        }
                        else
                        {
                            customer.Value = customer.Value + " " + prop.Value;
                        }
                    }
                    else
                    {
                        list.Add(field.GetProp());
                    }
                }
            }

            if (customer != null)
            {
                // The merged value goes out as a new Prop copied from the first selected field's
                // MainProp; unset nullable order and flag values become 0 or false.
                var mainProp = customer.MainProp as InvoiceProperty;
                list.Add(new Prop()
                    {
                        DisplayName = mainProp.DisplayName, DisplayOrder = mainProp.DisplayOrder.GetValueOrDefault(), DisplayOrderSpecified = mainProp.DisplayOrderSpecified.GetValueOrDefault(),
                        Id = mainProp.Id.ToString(),  IsVisible = mainProp.IsVisible, IsVisibleSpecified = mainProp.IsVisibleSpecified.GetValueOrDefault(),
                        PropId = mainProp.PropId, Type = mainProp.Type, Modifiable = mainProp.Modifiable, ModifiableSpecified = mainProp.ModifiableSpecified.GetValueOrDefault(), Name = mainProp.Name,
                        Required = mainProp.Required, RequiredSpecified = mainProp.RequiredSpecified.GetValueOrDefault(), Value = customer.Value
                    });
            }
        }
        // One entry per selected field, pairing its CustomType with its chosen value.
        _viewModel.CustomizedProps = customItems;
        return list;
    }
    
    private List<ServiceOrder> GetServices()
    {
        var list = new List<ServiceOrder>();
        // One invalid amount leaves the whole service list empty.
        if (ValidateFields(BeneficiariesStack.Children))
        {
            foreach (FormField field in BeneficiariesStack.Children)
            {
                var prop = field.GetProp();
                list.Add(new ServiceOrder
                {
                    Amount = ParsersUtils.ParseStringDecimalSimple(prop.Value), ServiceId = prop.PropId,
                    Id = int.Parse(prop.Id), ServiceName = prop.DisplayName
                });
            }
        }
        return list;
    }

    private bool ValidateFields(IList<IView> fields)
    {
        bool result = true;
        // Using &= instead of returning early means ValidateField is called on every field, even
        // after one has failed.
        foreach (FormField field in fields)
        {
            var fieldValue = field.ValidateField();
            result &= fieldValue;
        }
        return result;
    }

    private ShortProp GetShortProp(InvoiceProperty prop)
    {
        // Maps the template property onto the ShortProp each control carries; Id becomes the
        // string FieldId that GetServices parses back.
        return new ShortProp
        {
            DisplayName = prop.DisplayName, FieldName = prop.Name, PropId = prop.PropId, FieldType = prop.Type,
            ListToSelect = prop.ListToSelect, MainProp = prop.MainProp, CustomType = prop.CustomType, FieldId = prop.Id.ToString()
        };
    }

    private void TapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        // Tapping the page background hides the on-screen keyboard.
        KeyboardHelper.HideKeyboard();
    }
}
