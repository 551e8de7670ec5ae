/*
 * Page-side helpers for the social-security screen. Appearance triggers a load through the view
 * model. The two date pickers copy each pick into the view model and into the matching selector's
 * text. Two template builders produce the employer cards and the employer rows of the filter. Both
 * builders hold the page in root, so their tap gestures bind to the page's view model and not to
 * the item being shown.
 */
using ZALREVIA.MyData.Src.Components;
using ZALREVIA.Payments.Components;

namespace ZALREVIA.MyData.Src.Views.SocialSecurity;

/// <summary>
/// The page's named parts, its date handlers and its two item templates: an employer's card with
/// its monthly records, and an employer's row in the advanced filter.
/// </summary>
public partial class SocialSecurityMainPage
{
    private readonly SocialSecurityMainViewModel _viewModel;
    private DefaultSelector FromDateSelector;
    private DefaultSelector ToDateSelector;
    private BorderlessDatePicker FromDatePicker;
    private BorderlessDatePicker ToDatePicker;

    /// <summary>
    /// The view model fetches only while it holds no records, so coming back to the page keeps the
    /// list already shown.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _viewModel.OnAppearing();
    }

    /// <summary>
    /// A cleared date (null) blanks the selector text but leaves From unchanged, so the range never
    /// has an empty bound. From is a plain property that raises no change event, so the apply state
    /// has to be recomputed here.
    /// </summary>
    private void FromDateSelected(object sender, DateChangedEventArgs e)
    {
        FromDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
        _viewModel.From = e.NewDate ?? _viewModel.From;
        _viewModel.UpdateApplyClickable();
    }

    /// <summary>
    /// Works the same way as FromDateSelected, for the upper bound.
    /// </summary>
    private void ToDateSelected(object sender, DateChangedEventArgs e)
    {
        ToDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
        _viewModel.To = e.NewDate ?? _viewModel.To;
        _viewModel.UpdateApplyClickable();
    }

    private sealed class EmployerItemTemplate
    {
        internal SocialSecurityMainPage root;

        /// <summary>
        /// An employer's card shows the name, the total already formatted with its currency, and
        /// one line per monthly record.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var name = new Label { FontFamily = "OnestBold", FontSize = 18 };
            name.SetBinding(Label.TextProperty, new Binding("Employer.Name"));
            var total = new Label { FontFamily = "OnestMedium", FontSize = 16, TextColor = root.GetResource("Blue_34709B") as Color };
            total.SetBinding(Label.TextProperty, new Binding("Total"));
            var records = new VerticalStackLayout { Spacing = 8, Margin = new Thickness(0, 12, 0, 0) };
            // Each record line is a tap target. Its command comes from the page's view model
            // through root, and its parameter is the record itself, so a tap opens that record's
            // details.
            BindableLayout.SetItemTemplate(records, new DataTemplate(() =>
            {
                var record = new Label { FontFamily = "Onest", FontSize = 14 };
                record.SetBinding(Label.TextProperty, new MultiBinding
                {
                    Bindings = { new Binding("Period"), new Binding("DisplayAmount") },
                    StringFormat = "{0}: {1}"
                });
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TransactionClickedCommand", source: root._viewModel));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                record.GestureRecognizers.Add(tap);
                return record;
            }));
            // The records are the employer's own transactions, as grouped by the view model's
            // Show.
            records.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Records"));
            var card = new Border
            {
                Padding = new Thickness(24, 20),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 30 },
                Content = new VerticalStackLayout { Children = { name, total, records } }
            };
            // The card uses the HumanWhite resource in the light theme and SecondaryBackgroundDark
            // in the dark theme.
            card.SetAppTheme(VisualElement.BackgroundColorProperty, root.GetResource("HumanWhite"), root.GetResource("SecondaryBackgroundDark"));
            return card;
        }
    }

    private sealed class EmployerPreviewItemTemplate
    {
        internal SocialSecurityMainPage root;

        internal object LoadDataTemplate()
        {
            var radio = new DefaultRadioButton();
            radio.SetBinding(DefaultRadioButton.CheckedProperty, new Binding("IsChecked"));
            radio.SetBinding(DefaultRadioButton.NameProperty, new Binding("EmployerModel.Name"));
            var tap = new TapGestureRecognizer();
            // The tap passes the whole preview row to EmployerCheckedCommand, which flips the
            // row's IsChecked and recomputes the all-companies flag.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EmployerCheckedCommand", source: root._viewModel));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            radio.GestureRecognizers.Add(tap);
            return radio;
        }
    }
}
