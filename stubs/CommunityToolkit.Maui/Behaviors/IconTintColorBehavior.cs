// Stand-in for CommunityToolkit.Maui's IconTintColorBehavior: holds the tint, which only a device's image view paints.
namespace CommunityToolkit.Maui.Behaviors;

public class IconTintColorBehavior : Behavior<View>
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }

    /// <summary>Bindings of the behaviour resolve against the view it is attached to.</summary>
    protected override void OnAttachedTo(View bindable)
    {
        base.OnAttachedTo(bindable);
        SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
    }

    protected override void OnDetachingFrom(View bindable)
    {
        RemoveBinding(BindingContextProperty);
        base.OnDetachingFrom(bindable);
    }
}
