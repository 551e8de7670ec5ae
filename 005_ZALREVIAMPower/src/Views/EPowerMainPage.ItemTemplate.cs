using ZALREVIA.MPower.ViewModels;
using ZALREVIA.MPower.Payments;
using CommunityToolkit.Maui.Views;
using ZALREVIA.MPower.Agent;
using ZALREVIA.Shared.Services.Localization;
using ZALREVIA.Localization.Resources;
using System.Text.Json;
using ZALREVIA.Shared.Services;
using ZALREVIA.Shared.Utilities;
using ZALREVIA.Shared.Common;
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Common;
using ZALREVIA.Shared.Views;
using ZALREVIA.Payments;
using Microsoft.Maui.Controls.Shapes;
#if ANDROID
using System.Net.Http.Json;
#endif

namespace ZALREVIA.MPower.Views;

public partial class EPowerMainPage : ContentPage
{
    // Internal collection to hold all authorizations before filtering
    private List<AgentAuthorization> _allAuthorizations = new List<AgentAuthorization>();

    // Card shown for each authorization in the list
    private DataTemplate CreateAuthorizationItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var container = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(12)),
                    new RowDefinition(GridLength.Auto)
                }
            };

            // The last card keeps space free at the bottom of the list
            var lastItemTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsLast"),
                Value = "true"
            };
            lastItemTrigger.Setters.Add(new Setter
            {
                Property = View.MarginProperty,
                Value = new Thickness(0, 0, 0, 72)
            });
            container.Triggers.Add(lastItemTrigger);

            var spacer = new Label();
            Grid.SetRow(spacer, 0);
            container.Children.Add(spacer);

            var card = new Border
            {
                Stroke = Brush.Transparent,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
            };
            Grid.SetRow(card, 1);
            card.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColor("HumanWhite"), GetColor("Gray600"));

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("ItemSelectedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(EPowerMainViewModel))));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            card.GestureRecognizers.Add(tapGesture);

            var content = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };

            var typeLabel = new Label
            {
                Margin = new Thickness(16, 16, 17, 4),
                FontFamily = "OnestMedium",
                FontSize = 18
            };
            Grid.SetRow(typeLabel, 0);
            Grid.SetColumn(typeLabel, 0);
            typeLabel.SetBinding(Label.TextProperty, new Binding("AuthorizationTypeName"));
            typeLabel.SetAppThemeColor(Label.TextColorProperty, GetColor("HumanBlack"), GetColor("HumanWhite"));
            content.Children.Add(typeLabel);

            var providerLabel = new Label
            {
                Margin = new Thickness(16, 0),
                FontFamily = "Onest",
                FontSize = 12
            };
            Grid.SetRow(providerLabel, 1);
            Grid.SetColumn(providerLabel, 0);
            providerLabel.SetBinding(Label.TextProperty, new Binding("ServiceProviderName"));
            providerLabel.SetAppThemeColor(Label.TextColorProperty, GetColor("Gray_525252"), GetColor("HumanWhite"));
            content.Children.Add(providerLabel);

            var chevron = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 20, 20, 0),
                Source = ImageSource.FromFile("large_chevron_right.png"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(chevron, 1);
            Grid.SetRow(chevron, 0);
            content.Children.Add(chevron);

            var divider = new BoxView
            {
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 1,
                Color = GetColor("LGray1"),
                Margin = new Thickness(0, 12, 0, 0)
            };
            Grid.SetRow(divider, 2);
            Grid.SetColumnSpan(divider, 3);
            content.Children.Add(divider);

            var agentGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            Grid.SetRow(agentGrid, 3);
            Grid.SetColumn(agentGrid, 0);

            var avatar = new Border
            {
                Margin = new Thickness(16, 16, 6, 12),
                HeightRequest = 35,
                WidthRequest = 35,
                Stroke = Brush.Transparent,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(50) }
            };
            avatar.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColor("LGray1"), GetColor("HumanBlack"));

            var initialsLabel = new Label
            {
                FontFamily = "OnestBold",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 14,
                TextColor = GetColor("Gray_828282")
            };
            initialsLabel.SetBinding(Label.TextProperty, new Binding("Initials"));
            avatar.Content = initialsLabel;
            agentGrid.Children.Add(avatar);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "Onest",
                FontSize = 14,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("DisplayName"));
            nameLabel.SetAppThemeColor(Label.TextColorProperty, GetColor("HumanBlack"), GetColor("HumanWhite"));
            agentGrid.Children.Add(nameLabel);

            content.Children.Add(agentGrid);

            var statusBadge = new Border
            {
                Margin = new Thickness(0, 0, 16, 0),
                VerticalOptions = LayoutOptions.Center,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) }
            };
            Grid.SetRow(statusBadge, 3);
            Grid.SetColumn(statusBadge, 1);
            statusBadge.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColor("Transparent"), GetColor("LGray0"));
            statusBadge.SetBinding(Border.StrokeProperty, new Binding("StatusColor"));

            var statusLabel = new Label
            {
                FontFamily = "Onest",
                FontSize = 14,
                Margin = new Thickness(6, 3)
            };
            statusLabel.SetBinding(Label.TextProperty, new Binding("StatusText"));
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("StatusColor"));
            statusBadge.Content = statusLabel;
            content.Children.Add(statusBadge);

            card.Content = content;
            container.Children.Add(card);

            return container;
        });
    }

    private Color GetColor(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value as Color;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value as Color;

        return null;
    }
}
