/*
 * Gives an ImageButton a tap flash: each click sets its opacity to 0.5, then fades it linearly
 * back to 1 over 200 ms.
 */
namespace ZALREVIA.Shared.Behaviors;

public class ImageButtonTapEffectBehavior : Behavior<ImageButton>
{
    protected override void OnAttachedTo(ImageButton bindable)
    {
        bindable.Clicked += OnButtonClicked;
        base.OnAttachedTo(bindable);
    }

    protected override void OnDetachingFrom(ImageButton bindable)
    {
        // Unsubscribing on detach stops the button from calling into a behavior that has been
        // removed.
        bindable.Clicked -= OnButtonClicked;
        base.OnDetachingFrom(bindable);
    }

    private async void OnButtonClicked(object? sender, EventArgs e)
    {
        var button = sender as ImageButton;
        button.Opacity = 0.5;
        await button.FadeTo(1, 200, Easing.Linear);
    }
}
