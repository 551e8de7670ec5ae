/*
 * Adds the same tap flash to a view whose first gesture recognizer is a TapGestureRecognizer: each
 * tap sets opacity to 0.5 and fades it back to 1 over 200 ms.
 */
namespace ZALREVIA.Shared.Behaviors;

public class TapGestureRecognizerEffectBehavior : Behavior<VisualElement>
{
    protected override void OnAttachedTo(VisualElement bindable)
    {
        if (bindable is IGestureRecognizers gestureRecognizers)
        {
            // Only the first recognizer is examined. An empty list yields null, which fails the
            // type test, so nothing is hooked.
            var tapGestureRecognizer = gestureRecognizers.GestureRecognizers.FirstOrDefault();

            if (tapGestureRecognizer is TapGestureRecognizer t)
            {
                var tapped = t as TapGestureRecognizer;
                tapped.Tapped += OnBorderClicked;
            }
        }

        base.OnAttachedTo(bindable);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        if (bindable is IGestureRecognizers gestureRecognizers)
        {
            var tapGestureRecognizer = gestureRecognizers.GestureRecognizers.FirstOrDefault();

            // The first recognizer is fetched again here, so the handler comes off only if that
            // slot still holds a tap recognizer.
            if (tapGestureRecognizer is TapGestureRecognizer)
                (tapGestureRecognizer as TapGestureRecognizer).Tapped -= OnBorderClicked;
        }
        base.OnDetachingFrom(bindable);
    }

    private async void OnBorderClicked(object? sender, EventArgs e)
    {
        var view = sender as VisualElement;

        view.Opacity = 0.5;
        await view.FadeTo(1, 200, Easing.Linear);
    }
}
