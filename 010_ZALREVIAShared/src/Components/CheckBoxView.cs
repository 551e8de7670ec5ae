/*
 * Builds a two-column check box control in code: a CheckBox on the left, and MainText over SubText
 * on the right. Every inner binding names this control as its source, so the caller's
 * BindingContext does not affect them. Checked is two-way with the inner box. Each change of the
 * box, from a tap or from a bound value, runs CheckedChange with the new bool.
 */
using System.Windows.Input;

namespace ZALREVIA.Shared.Components;

/// <summary>
/// A check box with a main and a secondary line; CheckedChange runs with the new state.
/// </summary>
public class CheckBoxView : ContentView
{
    public static readonly BindableProperty MainTextProperty = BindableProperty.Create(nameof(MainText), typeof(string), typeof(CheckBoxView));
    public static readonly BindableProperty SubTextProperty = BindableProperty.Create(nameof(SubText), typeof(string), typeof(CheckBoxView));
    /// <summary>
    /// Checked defaults to false and binds two-way by default, so a plain binding in markup
    /// receives taps without setting a mode.
    /// </summary>
    public static readonly BindableProperty CheckedProperty = BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBoxView), false, BindingMode.TwoWay);
    public static readonly BindableProperty CheckedChangeProperty = BindableProperty.Create(nameof(CheckedChange), typeof(ICommand), typeof(CheckBoxView));

    public string MainText { get => (string)GetValue(MainTextProperty); set => SetValue(MainTextProperty, value); }
    public string SubText { get => (string)GetValue(SubTextProperty); set => SetValue(SubTextProperty, value); }
    public bool Checked { get => (bool)GetValue(CheckedProperty); set => SetValue(CheckedProperty, value); }
    public ICommand CheckedChange { get => (ICommand)GetValue(CheckedChangeProperty); set => SetValue(CheckedChangeProperty, value); }

    public CheckBoxView()
    {
        var box = new CheckBox { VerticalOptions = LayoutOptions.Center };
        // The TwoWay mode here lets a tap write back into Checked, and from there to the page's
        // bound source.
        box.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(Checked), BindingMode.TwoWay, source: this));
        // CheckedChange gets the new value as its parameter, but CanExecute is not consulted
        // before Execute.
        box.CheckedChanged += (_, e) => CheckedChange?.Execute(e.Value);

        var main = new Label { FontFamily = "Onest", FontSize = 16 };
        main.SetBinding(Label.TextProperty, new Binding(nameof(MainText), source: this));
        var sub = new Label { FontFamily = "Onest", FontSize = 12 };
        sub.SetBinding(Label.TextProperty, new Binding(nameof(SubText), source: this));

        // The Auto column takes only the box's width, and the Star column gives the text the rest
        // of the row.
        var grid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) } };
        grid.Add(box, 0, 0);
        grid.Add(new VerticalStackLayout { VerticalOptions = LayoutOptions.Center, Children = { main, sub } }, 1, 0);
        Content = grid;
    }
}
