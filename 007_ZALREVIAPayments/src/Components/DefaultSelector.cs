/*
 * Builds a rounded, titled box whose text line shows Typed, or Hint while Typed is null or empty,
 * each in its own colour. Typed, Hint and both colour properties share one change handler,
 * Refresh, which rewrites the text label. Name, EndImage and the control's BackgroundColor reach
 * their inner views through bindings to this control. A tap on the box runs OnClicked, and a tap
 * on the end image runs IconClicked, or OnClicked when IconClicked is null. The title and box sit
 * in one vertical stack inside the grid, so any view added afterwards shares that grid cell and
 * covers them.
 */
using System.Windows.Input;

namespace ZALREVIA.Payments.Components;

/// <summary>
/// A titled selector: shows Typed, or Hint while nothing is chosen, with an end image; a tap runs
/// OnClicked (IconClicked for the image). Views added to it lie over it, e.g. an invisible date picker.
/// </summary>
public class DefaultSelector : Grid
{
    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(DefaultSelector), string.Empty);

    public static readonly BindableProperty HintProperty =
        BindableProperty.Create(nameof(Hint), typeof(string), typeof(DefaultSelector), string.Empty, propertyChanged: Refresh);

    public static readonly BindableProperty TypedProperty =
        BindableProperty.Create(nameof(Typed), typeof(string), typeof(DefaultSelector), null, propertyChanged: Refresh);

    public static readonly BindableProperty SelectorTextColorProperty =
        BindableProperty.Create(nameof(SelectorTextColor), typeof(Color), typeof(DefaultSelector), Colors.Black, propertyChanged: Refresh);

    public static readonly BindableProperty HintTextColorProperty =
        BindableProperty.Create(nameof(HintTextColor), typeof(Color), typeof(DefaultSelector), Colors.Gray, propertyChanged: Refresh);

    public static readonly BindableProperty EndImageProperty =
        BindableProperty.Create(nameof(EndImage), typeof(string), typeof(DefaultSelector), null);

    public static readonly BindableProperty OnClickedProperty =
        BindableProperty.Create(nameof(OnClicked), typeof(ICommand), typeof(DefaultSelector));

    public static readonly BindableProperty IconClickedProperty =
        BindableProperty.Create(nameof(IconClicked), typeof(ICommand), typeof(DefaultSelector));

    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
    public string Typed { get => (string)GetValue(TypedProperty); set => SetValue(TypedProperty, value); }
    public Color SelectorTextColor { get => (Color)GetValue(SelectorTextColorProperty); set => SetValue(SelectorTextColorProperty, value); }
    public Color HintTextColor { get => (Color)GetValue(HintTextColorProperty); set => SetValue(HintTextColorProperty, value); }
    public string EndImage { get => (string)GetValue(EndImageProperty); set => SetValue(EndImageProperty, value); }
    public ICommand OnClicked { get => (ICommand)GetValue(OnClickedProperty); set => SetValue(OnClickedProperty, value); }
    public ICommand IconClicked { get => (ICommand)GetValue(IconClickedProperty); set => SetValue(IconClickedProperty, value); }

    /// <summary>
    /// _value is the only view Refresh writes. It is filled by code rather than by a binding
    /// because both its text and its colour depend on whether Typed is empty.
    /// </summary>
    readonly Label _value = new() { FontSize = 18, FontFamily = "OnestMedium", VerticalOptions = LayoutOptions.Center };
    readonly Border _box;

    public DefaultSelector()
    {
        var name = new Label { FontSize = 16, FontFamily = "Onest", Margin = new Thickness(24, 0, 24, 6) };
        name.SetBinding(Label.TextProperty, new Binding(nameof(Name), source: this));

        var image = new Image { VerticalOptions = LayoutOptions.Center };
        image.SetBinding(Image.SourceProperty, new Binding(nameof(EndImage), source: this));
        // The image falls back to OnClicked so that a selector with no IconClicked still reacts to
        // a tap on it; with neither command set, the tap does nothing.
        image.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => (IconClicked ?? OnClicked)?.Execute(null)) });

        var row = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }, ColumnSpacing = 12 };
        row.Add(_value);
        row.Add(image, 1);
        _box = new Border { HeightRequest = 60, Padding = new Thickness(24, 0), StrokeThickness = 0, StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 30 }, Content = row };
        // The rounded box takes the control's BackgroundColor, so setting BackgroundColor on the
        // selector colours the box.
        _box.SetBinding(BackgroundColorProperty, new Binding(nameof(BackgroundColor), source: this));
        _box.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnClicked?.Execute(null)) });

        Add(new VerticalStackLayout { Children = { name, _box } });
        // Default values raise no propertyChanged, so this first call is what puts Hint, in
        // HintTextColor, on the label before any property is set.
        Refresh(this, null, null);
    }

    /// <summary>
    /// Change handler for Typed, Hint and both colours. It ignores the old and new values and reads
    /// the current properties instead. Example: with Typed null and Hint "Choose", the label shows
    /// "Choose" in gray; setting Typed to "5" shows "5" in SelectorTextColor, and setting it back
    /// to "" shows the hint again.
    /// </summary>
    static void Refresh(BindableObject bindable, object oldValue, object newValue)
    {
        var self = (DefaultSelector)bindable;
        var empty = string.IsNullOrEmpty(self.Typed);
        self._value.Text = empty ? self.Hint : self.Typed;
        self._value.TextColor = empty ? self.HintTextColor : self.SelectorTextColor;
    }
}
