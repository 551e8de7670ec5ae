/*
 * Shows the content created from a DataTemplate and builds new content each time ItemTemplate
 * changes.
 */
namespace ZALREVIA.Shared.Views.CustomCalendar;

/// <summary>
/// Shows the content that ItemTemplate creates.
/// </summary>
public class DataTemplateView : ContentView
{
    /// <summary>
    /// A null template, or one whose content is not a View, leaves Content null.
    /// </summary>
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DataTemplateView),
        propertyChanged: (bindable, _, value) => ((DataTemplateView)bindable).Content = (value as DataTemplate)?.CreateContent() as View);

    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
}
