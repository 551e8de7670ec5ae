/*
 * Draws one step as a 4-unit bar that is light grey and turns black while its StepItem's
 * IsSelected is true. Setting Step makes the item the view's BindingContext, which the trigger's
 * binding reads.
 */
using ZALREVIA.Shared.Components.Models;

namespace ZALREVIA.Shared.Components;

/// <summary>
/// The bar of one step: dark once the step is reached.
/// </summary>
public class StepView : ContentView
{
    /// <summary>
    /// A null Step clears the BindingContext, so the trigger's value no longer matches and the bar
    /// returns to grey.
    /// </summary>
    public static readonly BindableProperty StepProperty = BindableProperty.Create(nameof(Step), typeof(StepItem), typeof(StepView),
        propertyChanged: (bindable, _, value) => ((StepView)bindable).BindingContext = value);

    public StepItem Step { get => (StepItem)GetValue(StepProperty); set => SetValue(StepProperty, value); }

    public StepView()
    {
        var bar = new BoxView { HeightRequest = 4, CornerRadius = 2, Color = Colors.LightGray };
        // The trigger binding has no source, so it reads IsSelected from the BindingContext that
        // Step sets.
        bar.Triggers.Add(new DataTrigger(typeof(BoxView))
        {
            Binding = new Binding(nameof(StepItem.IsSelected)),
            Value = true,
            Setters = { new Setter { Property = BoxView.ColorProperty, Value = Colors.Black } }
        });
        Content = bar;
    }
}
