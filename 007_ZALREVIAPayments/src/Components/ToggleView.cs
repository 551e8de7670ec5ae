/*
 * Draws a two-part segmented switch. Section builds each half as a rounded border holding a label
 * bound by name to its title property, plus a tap handler. The selection lives in _isFirstSection,
 * and ShowSelection paints the selected half white and the other transparent on the light gray
 * track. A tap first changes the flag, then repaints, then runs the matching command, so the
 * command sees the new state.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

namespace ZALREVIA.Payments.Components;

/// <summary>
/// Two sections side by side, one of them selected; tapping the other selects it and runs its
/// command. _isFirstSection tells which one is selected.
/// </summary>
public class ToggleView : ContentView
{
    public static readonly BindableProperty FirstSectionTitleProperty =
        BindableProperty.Create(nameof(FirstSectionTitle), typeof(string), typeof(ToggleView), string.Empty);

    public static readonly BindableProperty SecondSectionTitleProperty =
        BindableProperty.Create(nameof(SecondSectionTitle), typeof(string), typeof(ToggleView), string.Empty);

    public static readonly BindableProperty OnFirstSectionSelectedProperty =
        BindableProperty.Create(nameof(OnFirstSectionSelected), typeof(ICommand), typeof(ToggleView));

    public static readonly BindableProperty OnSecondSectionSelectedProperty =
        BindableProperty.Create(nameof(OnSecondSectionSelected), typeof(ICommand), typeof(ToggleView));

    public string FirstSectionTitle { get => (string)GetValue(FirstSectionTitleProperty); set => SetValue(FirstSectionTitleProperty, value); }
    public string SecondSectionTitle { get => (string)GetValue(SecondSectionTitleProperty); set => SetValue(SecondSectionTitleProperty, value); }
    public ICommand OnFirstSectionSelected { get => (ICommand)GetValue(OnFirstSectionSelectedProperty); set => SetValue(OnFirstSectionSelectedProperty, value); }
    public ICommand OnSecondSectionSelected { get => (ICommand)GetValue(OnSecondSectionSelectedProperty); set => SetValue(OnSecondSectionSelectedProperty, value); }

    /// <summary>
    /// True selects the first half. Assigning it directly does not repaint, because only the
    /// constructor and the two tap handlers call ShowSelection.
    /// </summary>
    public bool _isFirstSection = true;

    readonly Border _first;
    readonly Border _second;

    public ToggleView()
    {
        _first = Section(nameof(FirstSectionTitle), FirstSection_OnTapped);
        _second = Section(nameof(SecondSectionTitle), SecondSection_OnTapped);
        var grid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) } };
        grid.Add(_first);
        grid.Add(_second, 1);
        Content = new Border
        {
            Padding = 4,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = 24 },
            BackgroundColor = Colors.LightGray,
            Content = grid
        };
        // Paints the initial state, with the first half selected.
        ShowSelection();
    }

    Border Section(string title, EventHandler<TappedEventArgs> tapped)
    {
        var label = new Label { FontFamily = "Onest", FontSize = 16, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        // title is the name of a property on this control, such as FirstSectionTitle, so the label
        // follows later changes to that title.
        label.SetBinding(Label.TextProperty, new Binding(title, source: this));
        var section = new Border { HeightRequest = 40, StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 20 }, Content = label };
        var tap = new TapGestureRecognizer();
        tap.Tapped += tapped;
        section.GestureRecognizers.Add(tap);
        return section;
    }

    void ShowSelection()
    {
        _first.BackgroundColor = _isFirstSection ? Colors.White : Colors.Transparent;
        _second.BackgroundColor = _isFirstSection ? Colors.Transparent : Colors.White;
    }

    /// <summary>
    /// A tap on the half already selected returns at once, so its command does not run again. For
    /// example, two taps on the second half run OnSecondSectionSelected only once.
    /// </summary>
    public void FirstSection_OnTapped(object sender, TappedEventArgs e)
    {
        if (_isFirstSection)
            return;
        _isFirstSection = true;
        ShowSelection();
        OnFirstSectionSelected?.Execute(null);
    }

    public void SecondSection_OnTapped(object sender, TappedEventArgs e)
    {
        if (!_isFirstSection)
            return;
        _isFirstSection = false;
        ShowSelection();
        OnSecondSectionSelected?.Execute(null);
    }
}
