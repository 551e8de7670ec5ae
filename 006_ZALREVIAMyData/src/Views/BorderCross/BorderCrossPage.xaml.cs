/*
 * Builds, in code, the card for one border crossing in a list: a rounded Border holding a
 * five-row, three-column Grid with an icon, the crossing point, an arrow, a divider, and date and
 * direction lines. Colors are looked up by key, first in the elements of parentValues and then in
 * the application resources, and most are set separately for the light and dark themes. A tap runs
 * ListItemClickedCommand from the nearest ancestor binding context of type BorderCrossViewModel
 * and passes it the item itself. The date and direction lines each join a localized title to a
 * bound item value.
 */
using ZALREVIA.Shared.Behaviors;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace ZALREVIA.MyData.Src.Views.BorderCross
{
    public partial class BorderCrossPage : ContentPage
    {
        private sealed partial class CrossingItemTemplate
        {
            /// <summary>
            /// Each call builds a fresh visual tree and returns its root Border as the template
            /// content.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var border = new Border
                {
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8, 8, 8, 8) },
                    Stroke = Brush.Transparent
                };
                // A key found in no resource dictionary yields null, so that theme would get a
                // null background.
                SetThemeResource(border, VisualElement.BackgroundColorProperty, "HumanWhite", "SecondaryBackgroundDark");

                var tapGesture = new TapGestureRecognizer();
                // The relative source walks up the visual tree to the ancestor whose binding
                // context is a BorderCrossViewModel, so the command comes from the page's view
                // model rather than from the list item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("ListItemClickedCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext,
                            typeof(BorderCrossViewModel))));
                // "." binds the parameter to the item's whole binding context, so the command
                // receives the tapped crossing object.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                border.GestureRecognizers.Add(tapGesture);
                border.Behaviors.Add(new TapGestureRecognizerEffectBehavior());

                // The Auto, Star and Auto columns let the icon and arrow take only their own width
                // while the text column fills the rest. Row 1 holds no child, so as an Auto row it
                // takes no height.
                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto))
                };

                var crossIcon = new Image
                {
                    Source = ImageSource.FromFile("ic_border_cross_blue.png"),
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(12, 22, 12, 0)
                };
                // No row or column is set, so the icon sits in the default cell, row 0 and column
                // 0.
                grid.Children.Add(crossIcon);

                var pointLabel = new Label
                {
                    FontFamily = "OnestBold",
                    Margin = new Thickness(0, 16, 12, 0),
                    FontSize = 20.0
                };
                Grid.SetColumn(pointLabel, 1);
                pointLabel.SetBinding(Label.TextProperty, new Binding("CrossingPoint"));
                SetThemeResource(pointLabel, Label.TextColorProperty, "HumanBlack", "HumanWhite");
                grid.Children.Add(pointLabel);

                var arrowIcon = new Image
                {
                    Aspect = Aspect.Center,
                    Margin = new Thickness(12, 16, 12, 0),
                    Source = ImageSource.FromFile("arrow_right_gray.png"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start
                };
                // Placing the arrow in row 0 keeps it level with the crossing point label at the
                // right edge.
                Grid.SetRow(arrowIcon, 0);
                Grid.SetColumn(arrowIcon, 2);
                grid.Children.Add(arrowIcon);

                var divider = new BoxView
                {
                    HeightRequest = 1.0,
                    Margin = new Thickness(0, 12, 12, 0)
                };
                Grid.SetColumn(divider, 1);
                // Spanning columns 1 and 2 runs the line under the text and the arrow but not
                // under the icon.
                Grid.SetColumnSpan(divider, 2);
                Grid.SetRow(divider, 2);
                // Unlike the themed colors, this color is read once and does not change with the
                // app theme.
                divider.SetValue(BoxView.ColorProperty, FindResource("Divider"));
                grid.Children.Add(divider);

                var dateLabel = new Label
                {
                    FontFamily = "Onest",
                    Margin = new Thickness(0, 12, 0, 0),
                    FontSize = 14.0
                };
                Grid.SetRow(dateLabel, 3);
                Grid.SetColumn(dateLabel, 1);
                SetThemeResource(dateLabel, Label.TextColorProperty, "Gray_828282", "Profile_MGray1");

                var dateTitleSpan = new Span();
                dateTitleSpan.SetBinding(Span.TextProperty, Translate("HistoryDetailsDate"));
                var dateValueSpan = new Span { FontFamily = "OnestBold" };
                // The format prints the date as two-digit day, two-digit month and four-digit
                // year, separated by dots.
                dateValueSpan.SetBinding(Span.TextProperty, new Binding("CrossingDate", stringFormat: "{0:dd.MM.yyyy}"));

                var dateText = new FormattedString();
                dateText.Spans.Add(dateTitleSpan);
                // A literal space span separates the localized title from the bold value.
                dateText.Spans.Add(new Span { Text = " " });
                dateText.Spans.Add(dateValueSpan);
                dateLabel.FormattedText = dateText;
                grid.Children.Add(dateLabel);

                var directionLabel = new Label
                {
                    FontFamily = "Onest",
                    Margin = new Thickness(0, 4, 0, 16),
                    FontSize = 14.0
                };
                Grid.SetRow(directionLabel, 4);
                Grid.SetColumn(directionLabel, 1);
                SetThemeResource(directionLabel, Label.TextColorProperty, "Gray_828282", "Profile_MGray1");

                var directionTitleSpan = new Span();
                directionTitleSpan.SetBinding(Span.TextProperty, Translate("DirectionWithPoints"));
                var directionValueSpan = new Span { FontFamily = "OnestBold" };
                directionValueSpan.SetBinding(Span.TextProperty, new Binding("CrossingDirection"));

                var directionText = new FormattedString();
                directionText.Spans.Add(directionTitleSpan);
                // As in the date line, the space keeps the title and the bold value apart.
                directionText.Spans.Add(new Span { Text = " " });
                directionText.Spans.Add(directionValueSpan);
                directionLabel.FormattedText = directionText;
                grid.Children.Add(directionLabel);

                // The grid becomes the only content of the rounded border.
                border.Content = grid;

                return border;
            }

            /// <summary>
            /// Both keys are resolved immediately, and SetAppTheme then switches between the two
            /// values when the app theme changes.
            /// </summary>
            private void SetThemeResource(BindableObject target, BindableProperty property, string lightKey, string darkKey)
            {
                target.SetAppTheme<object>(property, FindResource(lightKey), FindResource(darkKey));
            }

            /// <summary>
            /// Search order: each element in parentValues in enumeration order, where the first one
            /// whose own Resources hold the key wins; then the application resources; otherwise
            /// null.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        // Entries that are not VisualElements are skipped.
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;

                return null;
            }

            private static BindingBase Translate(string key)
            {
                var translate = new TranslateExtension { Text = key };
                // ProvideValue is called with a null service provider, and the binding it returns
                // supplies the localized text for the key.
                return ((IMarkupExtension<BindingBase>)translate).ProvideValue(null);
            }
        }
    }
}
