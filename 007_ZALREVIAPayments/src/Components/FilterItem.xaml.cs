/*
 * A tappable filter chip that moves its border between the "FilterSelected" and "FilterUnselected"
 * visual states and, on a first tap, runs a bound command with its keyword. The private selected
 * flag tracks the current state, so repeat taps do nothing. Callers switch the state with
 * UnselectFilter and SelectFilter, and neither runs the command.
 */
using System.Windows.Input;

namespace ZALREVIA.Payments.Components;

public partial class FilterItem
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(FilterItem), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty IsAllProperty =
        BindableProperty.Create(nameof(IsAll), typeof(bool), typeof(FilterItem), false, BindingMode.TwoWay);

    public static readonly BindableProperty FilterKeywordProperty =
        BindableProperty.Create(nameof(FilterKeyword), typeof(object), typeof(FilterItem), string.Empty,
            BindingMode.TwoWay);

    public static readonly BindableProperty FilterCountProperty =
        BindableProperty.Create(nameof(FilterCount), typeof(string), typeof(FilterItem), string.Empty,
            BindingMode.TwoWay);

    public static readonly BindableProperty FilterItemSelectedProperty =
        BindableProperty.Create(nameof(FilterItemSelected), typeof(ICommand), typeof(FilterItem), null,
            BindingMode.TwoWay);

    /// <summary>
    /// True while MainBorder is in the FilterSelected state; it keeps the command from running
    /// again.
    /// </summary>
    private bool selected;

    public FilterItem()
    {
        InitializeComponent();
        // Must come after InitializeComponent, which assigns MainBorder from the XAML.
        UnselectFilter();
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public bool IsAll
    {
        get => (bool)GetValue(IsAllProperty);
        set => SetValue(IsAllProperty, value);
    }

    public object FilterKeyword
    {
        get => GetValue(FilterKeywordProperty);
        set => SetValue(FilterKeywordProperty, value);
    }

    public string FilterCount
    {
        get => (string)GetValue(FilterCountProperty);
        set => SetValue(FilterCountProperty, value);
    }

    public ICommand FilterItemSelected
    {
        get => (ICommand)GetValue(FilterItemSelectedProperty);
        set => SetValue(FilterItemSelectedProperty, value);
    }

    /// <summary>
    /// Only a tap on an unselected chip changes its look and runs the command, with FilterKeyword
    /// as the parameter; a null command is skipped. Tapping a selected chip leaves it selected.
    /// </summary>
    private void Filter_OnTapped(object sender, TappedEventArgs e)
    {
        if (!selected)
        {
            VisualStateManager.GoToState(MainBorder, "FilterSelected");
            if (FilterItemSelected != null) FilterItemSelected.Execute(FilterKeyword);
        }

        selected = true;
    }

    public void UnselectFilter()
    {
        VisualStateManager.GoToState(MainBorder, "FilterUnselected");
        selected = false;
    }

    /// <summary>
    /// Applies the selected look without running FilterItemSelected.
    /// </summary>
    public void SelectFilter()
    {
        VisualStateManager.GoToState(MainBorder, "FilterSelected");
        selected = true;
    }
}
