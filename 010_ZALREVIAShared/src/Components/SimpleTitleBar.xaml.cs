/*
 * A reusable title bar view with a bindable title string and a bindable separator flag. Callers
 * add views to its right-hand section through a list that passes straight through to an inner
 * grid's children.
 */
namespace ZALREVIA.Shared.Components;

public partial class SimpleTitleBar : ContentView
{
    public SimpleTitleBar()
    {
        // This builds the XAML-named grid, so it must run before RightSectionContent is read.
        InitializeComponent();
    }

    /// <summary>
    /// Gives the grid's own Children collection, so views added here appear in the bar.
    /// </summary>
    public IList<IView> RightSectionContent => RightGridSectionContent.Children;

    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(SimpleTitleBar), string.Empty,
            BindingMode.OneWay);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public static readonly BindableProperty SeparatorProperty =
        BindableProperty.Create(nameof(Separator), typeof(bool), typeof(SimpleTitleBar), default(bool),
            BindingMode.OneWay);

    public bool Separator
    {
        get => (bool)GetValue(SeparatorProperty);
        set => SetValue(SeparatorProperty, value);
    }
}
