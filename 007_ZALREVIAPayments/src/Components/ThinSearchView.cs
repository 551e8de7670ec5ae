/*
 * Wraps an Entry in a rounded border that stays transparent until the entry gains focus, then
 * turns gray. Every text change forwards the new text to OnSearchTextChanged. The public methods
 * let a page focus, unfocus, clear or outline the field from code.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

namespace ZALREVIA.Payments.Components;

/// <summary>
/// A slim search field: each change of the text runs OnSearchTextChanged with the new text.
/// Outline draws its border; while ShoudOutline is set the border stays after the field loses
/// focus.
/// </summary>
public class ThinSearchView : ContentView
{
    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(ThinSearchView), string.Empty);

    public static readonly BindableProperty OnSearchTextChangedProperty =
        BindableProperty.Create(nameof(OnSearchTextChanged), typeof(ICommand), typeof(ThinSearchView));

    public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public ICommand OnSearchTextChanged { get => (ICommand)GetValue(OnSearchTextChangedProperty); set => SetValue(OnSearchTextChangedProperty, value); }
    public bool ShoudOutline { get; set; }

    readonly Entry _entry = new() { FontFamily = "Onest", FontSize = 16, HeightRequest = 44 };
    readonly Border _border;

    public ThinSearchView()
    {
        _entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
        // The command receives the new text, including an empty string when the field is cleared.
        _entry.TextChanged += (_, e) => OnSearchTextChanged?.Execute(e.NewTextValue);
        _entry.Focused += (_, _) => Outline();
        // The handler reads _border only when focus is lost, after the constructor has assigned
        // it, so subscribing here before the border exists works.
        _entry.Unfocused += (_, _) =>
        {
            if (!ShoudOutline)
                _border.Stroke = Colors.Transparent;
        };
        _border = new Border
        {
            Padding = new Thickness(16, 0),
            StrokeThickness = 1,
            Stroke = Colors.Transparent,
            StrokeShape = new RoundRectangle { CornerRadius = 22 },
            Content = _entry
        };
        Content = _border;
    }

    public void Outline() => _border.Stroke = Colors.Gray;

    public void DoFocus() => _entry.Focus();

    /// <summary>
    /// Setting Text raises TextChanged when the text differs, so clearing a non-empty field also
    /// runs OnSearchTextChanged with an empty string.
    /// </summary>
    public void ClearSearch() => _entry.Text = string.Empty;

    public void ClearFocus() => _entry.Unfocus();
}
