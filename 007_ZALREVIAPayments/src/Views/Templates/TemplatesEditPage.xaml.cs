/*
 * Builds an editor for a saved payment template and turns the edited controls back into template
 * data. When the view model fetches a template, it calls back into this page. The page then builds
 * one form control per invoice property in stackLayout and one numeric amount field per service
 * order in BeneficiariesStack. Validation listeners on those controls push flags into the view
 * model so it can decide whether the save button is clickable. On save, the page validates both
 * stacks and merges all "selected" pickers into a single property. It then hands the properties
 * and service orders back to the view model.
 */
using System;
using System.Collections.Generic;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Templates;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Payments.Views.Forms.CustomControls;
using ZALREVIA.Payments.Views.Forms.Interfaces;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Payments.Views.Templates
{
    public partial class TemplatesEditPage : global::Microsoft.Maui.Controls.ContentPage
    {
        /// <summary>
        /// Holds the view model that raises the fetch and save callbacks and receives the validity
        /// flags and results.
        /// </summary>
        private ZALREVIA.Payments.ViewModels.Templates.TemplatesEditViewModel _viewModel;
        /// <summary>
        /// Holds the latest validity of each amount field, keyed by control instance; a field
        /// appears here only after its listener has fired once.
        /// </summary>
        private readonly Dictionary<InputField, bool> _amountValidity = new Dictionary<InputField, bool>();

        public TemplatesEditPage(ZALREVIA.Payments.ViewModels.Templates.TemplatesEditViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            this.BindingContext = viewModel;
            // Both callbacks must be set before the view model fetches or saves, or the page never
            // fills or collects its fields.
            viewModel.OnTemplateFetched = UpdatePage;
            viewModel.OnSaveClicked = SaveClicked;
            this.Appearing += OnPageAppearing;
        }
        
        private void OnPageAppearing(object? sender, EventArgs e)
        {
            _viewModel.OnPageAppearing();
            // Re-applies stored picker selections each time the page appears, for example when
            // returning from another page.
            foreach (FormField? c in stackLayout.Children)
            {
                if (c != null && string.Equals(c.GetProp().Type, "selected"))
                {
                    var selectorPicker = c as SelectorPicker;
                    if (selectorPicker != null)
                    {
                        var prop = selectorPicker.GetProp();
                        // The lookup key is the picker's CustomType, with an empty string when
                        // that is null; pickers with no stored entry keep their current selection.
                        if (DataStorageSingleton.Instance.Get(prop.CustomType ?? "") != null)
                        {
                            var s = DataStorageSingleton.Instance.Get(prop.CustomType ?? "") as string;
                            selectorPicker.SetSelectedValue(s);
                        }
                    }
                }
            }
        }

        public void UpdatePage(PaymentTemplate template)
        {
            // The controls are built and added on the main thread, whichever thread the view model
            // calls back from.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LoadInvoiceProperties(template.InvoiceProperties);
                LoadServices(template.ServiceOrders);
            });
        }

        private void LoadInvoiceProperties(List<InvoiceProperty>? props)
        {
            if (props != null)
            {
                foreach (var prop in props)
                {
                    var view = CreateView(prop);
                    if (view != null)
                    {
                        stackLayout.Children.Add(view);
                        if (view is PersonTypePicker personTypePicker)
                        {
                            // A value that does not parse as an integer leaves the picker with no
                            // type tapped.
                            if (int.TryParse(prop.Value, out var customerType))
                            {
                                personTypePicker.HandleTap(customerType);
                            }
                        }
                        else if (view is IdnpInputField idnp)
                        {
                            // The listener is attached before the first validation so the view
                            // model's idnpValid reflects the preloaded value straight away.
                            idnp.ListenerTextChangedIsValidated = (isValid) =>
                            {
                                Logg.Log($"IdnpInputField is valid: {isValid}");
                                _viewModel.idnpValid = isValid;
                                _viewModel.CheckClickableButton();
                            };
                            idnp.ValidateIdnp();
                        }
                        else if (view is NameInputField nameInputField)
                        {
                            nameInputField.ListenerTextChangedIsValidated = (isValid) =>
                            {
                                Logg.Log($"NameInputField is valid: {isValid}");
                                _viewModel.nameIsValid = isValid;
                                _viewModel.CheckClickableButton();
                            };
                            // This call validates the preloaded name at once, so nameIsValid does
                            // not stay at its old value until the user types.
                            nameInputField.IsNameValid();
                        }
                        else if (view is SelectorPicker s)
                        {
                            s.SetSelectedValue(prop.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each service order becomes a numeric field whose listener feeds _amountValidity, and an
        /// empty or null list adds nothing.
        /// </summary>
        private void LoadServices(List<ServiceOrder>? serviceOrders)
        {
            if (serviceOrders != null && serviceOrders.Count > 0)
            {
                foreach (var order in serviceOrders)
                {
                    // The formatted text is used only to size the field; the field's value is the
                    // raw Amount.ToString().
                    var formattedAmount = ParsersUtils.FormatDecimal(order.Amount);
                    var view = CreateView(new InvoiceProperty
                    {
                        DisplayName = order.ServiceName,
                        Name = order.ServiceName,
                        Id = order.Id,
                        Type = "number",
                        PropId = order.ServiceId,
                        Value = order.Amount.ToString()
                    });
                    if (view is InputField s && string.Equals(s.GetProp().Type, "number"))
                    {
                        // The limit is the larger of 9 and the formatted length: a 12-character
                        // amount allows 12, and a 6-character amount still allows 9.
                        s.SetMaxLength((formattedAmount.Length > 9 ? formattedAmount.Length : 9));
                        s.ListenerTextChangedNumberIsValidated = isValid =>
                        {
                            Logg.Log($"Amount is valid: {isValid}");
                            // Each amount field records its own state, and amountIsValid holds
                            // only while no validated field is invalid.
                            _amountValidity[s] = isValid;
                            // Fields whose listener never fired are absent and count as valid;
                            // with A false and B true the flag is false, and it becomes true once
                            // A reports true.
                            _viewModel.amountIsValid = !_amountValidity.ContainsValue(false);
                            _viewModel.CheckClickableButton();
                        };
                    }

                    BeneficiariesStack.Children.Add(view);
                }
            }
        }

        /// <summary>
        /// This maps a property type string to its control. Unknown types return null, and
        /// LoadInvoiceProperties skips those. Service orders always pass "number", so they always
        /// get a control.
        /// </summary>
        private View? CreateView(InvoiceProperty prop)
        {
            switch (prop.Type)
            {
                case "CustomerName":
                    return new NameInputField
                    {
                        Title = prop.DisplayName,
                        Prop = GetShortProp(prop),
                        Name = _viewModel.CustomerName,
                        Value = prop.Value
                    };
                case "number":
                    return new InputField { KeyboardType = Keyboard.Numeric, Title = prop.DisplayName, Prop = GetShortProp(prop), Value = prop.Value };
                case "string":
                    return new InputField { Title = prop.DisplayName, Prop = GetShortProp(prop), Value = prop.Value };
                case "CustomerType":
                    return new PersonTypePicker {Prop = GetShortProp(prop)};
                // "upid", "idn" and "fiscalCode" all produce the same identifier field, seeded
                // with the view model's Idnp.
                case "upid":
                    return new IdnpInputField {Idnp =  _viewModel.Idnp, Title = prop.DisplayName, Prop = GetShortProp(prop), Value = prop.Value};
                case "idn":
                    return new IdnpInputField {Idnp =  _viewModel.Idnp, Title = prop.DisplayName, Prop = GetShortProp(prop), Value = prop.Value};
                case "fiscalCode":
                    return new IdnpInputField {Idnp =  _viewModel.Idnp, Prop = GetShortProp(prop), Title = prop.DisplayName, Value = prop.Value};
                case "Email":
                    return new EmailInputField {Prop = GetShortProp(prop), Value = prop.Value};
                case "locality":
                    return new LocalityPicker {Prop =  GetShortProp(prop), Value = prop.Value};
                case "DateAndHour":
                    return new DatePickerButton {Prop = GetShortProp(prop)};
                case "selected":
                    return new SelectorPicker
                    {
                        Title = prop.DisplayName, Prop = GetShortProp(prop),
                        Value = prop.Value
                    };
                case "Name":
                    return new NameInputField {Prop = GetShortProp(prop), Value = prop.Value};

                default:
                    return null;
            }
        }
        /// <summary>
        /// The flag is ignored, and every save collects both stacks afresh.
        /// </summary>
        void SaveClicked(Boolean save)
        {
            _viewModel.Saved(GetProps(), GetServices());
        }

        /// <summary>
        /// If any field in stackLayout fails validation, this returns an empty list and
        /// CustomizedProps is reset to an empty list.
        /// </summary>
        private List<Prop> GetProps()
        {
            var properties = new List<Prop>();
            var customProps = new List<CustomSelectedItem>();
            if (ValidateFields(stackLayout.Children))
            {
                Prop? principalProp = null;

                // Non-"selected" fields are added in layout order, and the merged "selected"
                // property is appended after them.
                foreach (FormField? c in stackLayout.Children)
                {
                    if (c != null && string.Equals(c.GetProp().Type, "selected"))
                    {
                        var prop = c.GetProp();
                        customProps.Add(new CustomSelectedItem
                        {
                            Type = prop.CustomType,
                            Value = prop.Value
                        });
                        // Initialize the principal property if it's not set
                        if (principalProp == null)
                        {
                            // The first "selected" field's own prop object becomes the
                            // accumulator, so later values are appended onto it.
                            principalProp = prop;
                            principalProp.Value = prop.Value;
                        }
                        else
                        {
                            // Append the value of the current prop to the existing principal prop's value
                            principalProp.Value += " " + prop.Value;
                        }
                    }
                    else
                    {
                        properties.Add(c.GetProp());
                    }
                }

                // Add principalProp to the properties if it is not null
                if (principalProp != null)
                {
                    // The combined property copies its metadata from the first selected field's
                    // MainProp, read as an InvoiceProperty, and takes only its value from the
                    // merged text.
                    var invoicePropMainProp = principalProp.MainProp as InvoiceProperty;
                    properties.Add(new Prop
                    {
                        DisplayName = invoicePropMainProp.DisplayName,
                        DisplayOrder = invoicePropMainProp.DisplayOrder.GetValueOrDefault(),
                        DisplayOrderSpecified = invoicePropMainProp.DisplayOrderSpecified.GetValueOrDefault(),
                        Id = invoicePropMainProp.Id.ToString(),
                        IsVisible = invoicePropMainProp.IsVisible,
                        IsVisibleSpecified = invoicePropMainProp.IsVisibleSpecified.GetValueOrDefault(),
                        PropId = invoicePropMainProp.PropId,
                        Type = invoicePropMainProp.Type,
                        Modifiable = invoicePropMainProp.Modifiable,
                        ModifiableSpecified = invoicePropMainProp.ModifiableSpecified.GetValueOrDefault(),
                        Name = invoicePropMainProp.Name,
                        Required = invoicePropMainProp.Required,
                        RequiredSpecified = invoicePropMainProp.RequiredSpecified.GetValueOrDefault(),
                        Value = principalProp.Value
                    });
                }
            }

            _viewModel.CustomizedProps = customProps;
            return properties;
        }

        /// <summary>
        /// Like GetProps, this returns an empty list if any amount field fails validation.
        /// </summary>
        private List<ServiceOrder> GetServices()
        {
            var serviceOrders = new List<ServiceOrder>();
            if (ValidateFields(BeneficiariesStack.Children))
            {
                foreach (View c in BeneficiariesStack.Children)
                {
                    var p = ((FormField)c).GetProp();
                    serviceOrders.Add(new ServiceOrder
                    {
                        Amount = ParsersUtils.ParseStringDecimalSimple(p.Value),
                        ServiceId = p.PropId,
                        Id = int.Parse(p.Id),
                        ServiceName = p.DisplayName
                    });
                }
            }
            return serviceOrders;
        }
        
        /// <summary>
        /// An empty list counts as valid. Every child is cast to FormField and validated.
        /// </summary>
        private bool ValidateFields(IList<IView> fields)
        {
            var validated = true;
            foreach (var field in fields)
            {
                var b = ((FormField) field).ValidateField();
                // The non-short-circuit &= keeps validating after a failure, so every invalid
                // field gets its own validation result.
                validated &= b;
            }

            return validated;
        }

        /// <summary>
        /// Copies the display and identity data the controls need. The integer Id is stored as text
        /// in FieldId.
        /// </summary>
        private ShortProp GetShortProp(InvoiceProperty prop)
        {
            return new ShortProp
            {
                DisplayName = prop.DisplayName,
                FieldName = prop.Name,
                PropId = prop.PropId,
                FieldType = prop.Type,
                ListToSelect = prop.ListToSelect,
                MainProp = prop.MainProp,
                CustomType = prop.CustomType,
                FieldId = prop.Id.ToString()
            };
        }

        private void TapGestureRecognizer_OnTapped(object? sender, TappedEventArgs e)
        {
            // Tapping the handler's target hides the soft keyboard.
            KeyboardHelper.HideKeyboard();
        }
    }
}
