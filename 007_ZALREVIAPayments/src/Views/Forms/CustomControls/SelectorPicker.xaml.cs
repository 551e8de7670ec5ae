/*
 * A form field that shows a chosen value, opens a selection page with its list, stores the picked
 * value and rebuilds a Prop from its metadata. Prop must be assigned before the selector is
 * clicked or GetProp runs. SetSelectedValue updates both the shown text and Value. Validation
 * passes when Value is set or shared storage holds the named keys.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Views.Forms.Interfaces;

namespace ZALREVIA.Payments.Views.Forms.CustomControls;

public partial class SelectorPicker : ContentView, FormField
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(SelectorPicker),
        null,
        BindingMode.TwoWay);

    public static readonly BindableProperty OnClickedProperty = BindableProperty.Create(
        nameof(OnClicked),
        typeof(ICommand),
        typeof(SelectorPicker),
        null,
        BindingMode.TwoWay);

    /// <summary>
    /// Starts as null!, so it must be set before use or SelectorClicked and GetProp throw.
    /// </summary>
    public ShortProp Prop { get; set; } = null!;
    public string? Value { get; set; }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public ICommand? OnClicked
    {
        get => (ICommand)GetValue(OnClickedProperty);
        set => SetValue(OnClickedProperty, value);
    }

    public SelectorPicker()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Value, not the shown text, is what validation and GetProp read.
    /// </summary>
    public void SetSelectedValue(string value)
    {
        Selector.Typed = value;
        Value = value;
    }

    /// <summary>
    /// The toolkit generates a SelectorClickedCommand from this method, which passes
    /// Prop.ListToSelect to the route under the "content" key.
    /// </summary>
    [RelayCommand]
    private async Task SelectorClicked()
    {
        await Shell.Current.GoToAsync("SelectorDataPage", new Dictionary<string, object>()
        {
            ["content"] = Prop.ListToSelect
        });
    }

    bool FormField.ValidateField()
    {
        var isValid = false;

        // A stored "Locality" entry is enough to pass even when Value is null.
        if (DataStorageSingleton.Instance.Get("Locality") != null || Value != null)
        {
            Error1.IsVisible = false;
            isValid = true;
        }
        else
        {
            Error1.IsVisible = true;
        }

        return isValid;
    }

    bool FormField.ValidateWithoutErrorField()
    {
        // The non-short-circuit & runs both lookups; with Value set, both sides hold.
        return (DataStorageSingleton.Instance.Get("Region") != null || Value != null) &
            (DataStorageSingleton.Instance.Get("Locality") != null || Value != null);
    }

    /// <summary>
    /// Copies metadata from Prop and takes Value from this control.
    /// </summary>
    public Prop GetProp()
    {
        return new Prop
        {
            Type = Prop.FieldType,
            Value = Value,
            Name = Prop.FieldName,
            DisplayName = Prop.DisplayName,
            Id = Prop.FieldId,
            PropId = Prop.PropId,
            CustomType = Prop.CustomType,
            MainProp = Prop.MainProp
        };
    }
}
