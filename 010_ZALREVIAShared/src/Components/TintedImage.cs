namespace ZALREVIA.Shared.Components;

/// <summary>
/// An image whose icon is drawn in TintColor (applied by an IconTintColorBehavior on the view).
/// </summary>
public class TintedImage : Image
{
    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage));

    public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
}
