/*
 * Stacks a 12-point Title above a row holding a 16×16 icon and the Subtitle. Each part binds to
 * the badge's own bindable properties with the badge as the source, so a page sets Title, Subtitle
 * and SubtitleIcon directly rather than through a binding context.
 */
namespace ZALREVIA.MyData.Src.Components;

/// <summary>
/// A small caption over a value with an icon before it.
/// </summary>
public class DetailsBadge : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(DetailsBadge));
    public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(DetailsBadge));
    public static readonly BindableProperty SubtitleIconProperty = BindableProperty.Create(nameof(SubtitleIcon), typeof(ImageSource), typeof(DetailsBadge));

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string Subtitle { get => (string)GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
    public ImageSource SubtitleIcon { get => (ImageSource)GetValue(SubtitleIconProperty); set => SetValue(SubtitleIconProperty, value); }

    public DetailsBadge()
    {
        var title = new Label { FontFamily = "Onest", FontSize = 12 };
        title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
        // Fixed at 16×16 so that icons of different sizes line up with the subtitle text.
        var icon = new Image { HeightRequest = 16, WidthRequest = 16 };
        icon.SetBinding(Image.SourceProperty, new Binding(nameof(SubtitleIcon), source: this));
        // Kept to one line and cut at the end, so a long value cannot make the badge taller.
        var subtitle = new Label { FontFamily = "OnestMedium", FontSize = 14, LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 1 };
        subtitle.SetBinding(Label.TextProperty, new Binding(nameof(Subtitle), source: this));
        Content = new VerticalStackLayout
        {
            Spacing = 4,
            Children = { title, new HorizontalStackLayout { Spacing = 4, Children = { icon, subtitle } } }
        };
    }
}
