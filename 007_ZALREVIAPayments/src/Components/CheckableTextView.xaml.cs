/*
 * A view pairing a bindable Name with a checkbox; GetCheckedStatus snapshots both into a
 * CheckableData.
 */
namespace ZALREVIA.Payments.Components;

public partial class CheckableTextView : ContentView
{
    /// <summary>
    /// Defaults to an empty string, so an unset Name reads as "" rather than null.
    /// </summary>
    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(
            nameof(Name),
            typeof(string),
            typeof(CheckableTextView),
            defaultValue: string.Empty);

    public string Name
    {
        get => (string)GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }


    public CheckableTextView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reads CheckBox.IsChecked at call time, so the result reflects the current state; later
    /// toggles do not update it.
    /// </summary>
    public CheckableData GetCheckedStatus() =>
        new CheckableData()
        {
            Value = Name,
            Checked = CheckBox.IsChecked,
        };
}

public class CheckableData
{
    public string Value { get; set; }
    public bool Checked { get; set; }
}
