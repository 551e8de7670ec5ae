/*
 * Builds the visual for one payment history row in code: a round framed service icon beside a
 * date, a name and an amount, with a thin separator underneath. Tapping the row runs
 * ItemSelectedCommand from the nearest ancestor binding context of type
 * PaymentsHistoryMainViewModel and passes it the row's own item. Colors are read from application
 * resources when the row is built, so each key used must exist there.
 */
using CommunityToolkit.Maui.Views;
using ZALREVIA.Payments.ViewModels.PaymentsHistory;
using ZALREVIA.Payments.Helpers;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Internals;

namespace ZALREVIA.Payments.Views.PaymentsHistory;

public partial class PaymentsHistoryMainPage : ContentPage
{
    private object LoadDataTemplate()
    {
        var tapGestureRecognizer = new TapGestureRecognizer();
        // The "." path passes the row's whole binding context, the item itself, as the command
        // parameter.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        // The relative source finds the command on the page's view model rather than on the item,
        // which has no such command.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ItemSelectedCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(PaymentsHistoryMainViewModel))));

        var iconOrganisation = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            HeightRequest = 40,
            WidthRequest = 40,
            Aspect = Aspect.AspectFit,
            VerticalOptions = LayoutOptions.Center,
            StyleId = "iconOrganisation",
        };
        Grid.SetColumn(iconOrganisation, 0);
        Grid.SetRow(iconOrganisation, 0);
        // The image source is bound to the item's ServiceIcon.
        iconOrganisation.SetBinding(Image.SourceProperty, "ServiceIcon");

        // Corner radius 25 is half of the 50 by 50 size, so the frame draws as a circle around the
        // 40 by 40 icon.
        var iconFrame = new Frame()
        {
            Margin = new Thickness(0,12,0,0),
            HeightRequest = 50,
            Padding = 0,
            BackgroundColor = (Color)Application.Current.Resources["HumanWhite"],
            BorderColor = (Color)Application.Current.Resources["LGray1"],
            WidthRequest = 50,
            CornerRadius =25,
            VerticalOptions = LayoutOptions.Center,
            Content = iconOrganisation
        };
        Grid.SetRow(iconFrame, 0);
        Grid.SetColumn(iconFrame, 0);
        // Spanning all three rows keeps the icon in column 0 beside the date, name and amount.
        Grid.SetRowSpan(iconFrame, 3);

        var dateLabel = new Label()
        {
            FontFamily = "Onest",
            FontSize = 14.0,
            Margin = new Thickness(0,16,0,0),
        };
        // No row is set, so the date sits in row 0.
        Grid.SetColumn(dateLabel, 1);
        dateLabel.SetBinding(Label.TextProperty, "Date_dd_MM_yyyy");
        // The same gray is given for both light and dark themes.
        dateLabel.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["MGray2"], (Color)Application.Current.Resources["MGray2"]);

        // The name wraps by word onto at most two lines.
        var nameLabel = new Label()
        {
            Margin = new Thickness(0, 4, 0, 0),
            FontFamily = "OnestMedium",
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 2,
            FontSize = 18
        };
        Grid.SetColumn(nameLabel, 1);
        Grid.SetRow(nameLabel, 1);
        nameLabel.SetBinding(Label.TextProperty, "Name");
        nameLabel.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["HumanBlack"], (Color)Application.Current.Resources["HumanWhite"]);

        var amountLabel = new Label()
        {
            Margin = new Thickness(0,8,0,0),
            FontFamily = "OnestMedium",
            FontSize = 18
        };
        Grid.SetColumn(amountLabel, 1);
        Grid.SetRow(amountLabel, 2);
        amountLabel.SetBinding(Label.TextProperty, "DisplayAmount");
        amountLabel.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["PayGreen"], (Color)Application.Current.Resources["PayGreenDark"]);
        // The spans show the bound amount followed by the fixed " MDL" suffix.
        var amountSpan = new Span();
        amountSpan.SetBinding(Span.TextProperty, "DisplayAmount");
        amountLabel.FormattedText = new FormattedString
        {
            Spans = {
                amountSpan,
                new Span { Text = " MDL" }
            }
        };

        var separator = new BoxView
        {
            HeightRequest = 1,
            Margin = new Thickness(0,16,0,0)
        };
        separator.SetAppThemeColor(BoxView.ColorProperty, (Color)Application.Current.Resources["LGray3"], (Color)Application.Current.Resources["MGray2"]);

        // The tap recognizer sits on the outer stack, so a tap anywhere in the row, including its
        // padding and separator, triggers the command.
        var layout = new VerticalStackLayout
        {
            Padding = new Thickness(25, 0,25, 0),
            GestureRecognizers =
            {
                tapGestureRecognizer
            },
            Children =
            {
                new Grid
                {
                    // Three auto-sized rows hold the date, name and amount; the star column gives
                    // the text all width left after the icon column and the 12-unit spacing.
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                    },
                    ColumnSpacing = 12,
                    Children =
                    {
                        iconFrame,
                        dateLabel,
                        nameLabel,
                        amountLabel,
                    },
                },
                separator
            }
        };

        // Each call makes a new name scope, so every row registers its own "iconOrganisation"
        // without clashing with other rows.
        var nameScope = new NameScope();
        NameScope.SetNameScope(layout, nameScope);
        ((INameScope)nameScope).RegisterName("iconOrganisation", iconOrganisation);

        return layout;
    }
}
