/*
 * A picker view that turns taps into bound commands and checks the region and locality chosen
 * elsewhere, which it reads from the shared DataStorageSingleton under the keys "Region" and
 * "Locality". The validation methods and GetProp all read that store at call time, so a selection
 * made after this view was created is still seen. Value serves as a fallback when nothing is
 * stored.
 */
using System.Windows.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Views.Forms.Interfaces;

namespace ZALREVIA.Payments.Views.Forms.CustomControls;


public partial class LocalityPicker : ContentView, FormField
{
    public static readonly BindableProperty OnClickedRegionProperty =
       BindableProperty.Create(nameof(OnClickedRegion),
                               typeof(ICommand),
                               typeof(LocalityPicker));
    public static readonly BindableProperty OnClickedProperty =
          BindableProperty.Create(nameof(OnClicked),
                                  typeof(ICommand),
                                  typeof(LocalityPicker));
    public ShortProp? Prop { get; set; }
    public string? Value { get; set; }
    public ICommand OnClickedRegion
    {
        get => (ICommand)GetValue(OnClickedRegionProperty);
        set => SetValue(OnClickedRegionProperty, value);
    }
    public ICommand OnClicked
    {
        get => (ICommand)GetValue(OnClickedProperty);
        set => SetValue(OnClickedProperty, value);
    }

    public LocalityPicker()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs the bound region command with no parameter, and a tap does nothing when no command is
    /// bound.
    /// </summary>
    private void RegionSelector_Clicked(object sender, TappedEventArgs e)
    {
        if (OnClickedRegion is not null)
        {
            OnClickedRegion.Execute(null);
        }
    }

    private void Selector_Clicked(object sender, TappedEventArgs e)
    {
        if (OnClicked is not null)
        {
            OnClicked.Execute(null);
        }
    }

    /// <summary>
    /// Each check passes if its key is stored or Value is set, so a non-null Value alone satisfies
    /// both. Error1 and Error2 are shown or hidden to match, and both checks run before their
    /// results are combined.
    /// </summary>
    bool FormField.ValidateField()
    {
        bool vr = false;
        if (DataStorageSingleton.Instance.Get("Region") is not null || Value is not null)
        {
            Error1.IsVisible = false;
            vr = true;
        }
        else
        {
            Error1.IsVisible = true;
        }
        bool vl = false;
        if (DataStorageSingleton.Instance.Get("Locality") is not null || Value is not null)
        {
            Error2.IsVisible = false;
            vl = true;
        }
        else
        {
            Error2.IsVisible = true;
        }
        return vr & vl;
    }

    /// <summary>
    /// Uses the same rule as ValidateField but leaves the error labels untouched.
    /// </summary>
    bool FormField.ValidateWithoutErrorField()
    {
        bool vr = DataStorageSingleton.Instance.Get("Region") is not null || Value is not null;
        bool vl = DataStorageSingleton.Instance.Get("Locality") is not null || Value is not null;
        return vr & vl;
    }

    /// <summary>
    /// A stored Locality wins: one with LocalityId 42 gives "42" even when Value is set. Otherwise
    /// Value is used, and otherwise an empty string.
    /// </summary>
    public Prop GetProp()
    {
        string value = "";
        if (DataStorageSingleton.Instance.Get("Locality") is not null)
        {
            value = (DataStorageSingleton.Instance.Get("Locality") as Models.Forms.Locality).LocalityId.ToString();
        }
        if (Value is not null && value == "")
        {
            value = Value;
        }
        return new Prop
        {
            Type = Prop.FieldType,
            Value = value,
            Name = Prop.FieldName,
            DisplayName = Prop.DisplayName,
            Id = Prop.FieldId,
            PropId = Prop.PropId
        };
    }
}
