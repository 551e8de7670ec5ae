/*
 * Builds the pension calculator screen in code and binds it to the injected view model. The visual
 * tree is built first: a result banner, a two-by-two grid of detail values, three numeric entries,
 * a calculate button and a loading overlay. Helpers build the repeated cells and entries,
 * Translate gives localized text bindings, and Resource reads theme colors from the application
 * resources.
 */
using CommunityToolkit.Maui.Converters;
using ZALREVIA.MyData.Src.Components;
using ZALREVIA.Payments.Components;
using ZALREVIA.MyData.Src.ViewModels;
using ZALREVIA.Shared.Helpers;
using ZALREVIA.Shared.Views;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace ZALREVIA.MyData.Src.Views.PensionCalculator;

public partial class PensionCalculatorPage : ContentPage
{
    public PensionCalculatorPage(PensionCalculatorViewModel viewModel)
    {
        InitializeComponent();
        // The view-model paths used by the bindings resolve once this context is assigned.
        BindingContext = viewModel;
    }

    /// <summary>
    /// The loading frame shares the root grid cell with the content and comes after it, so it
    /// covers the form while IsRequestOngoing is true.
    /// </summary>
    private void InitializeComponent()
    {
        this.SetAppTheme(BackgroundColorProperty, Resource("Blue_C5DFF1"), Resource("Blue_34709B"));
        HideSoftInputOnTapped = true;
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetTabBarIsVisible(this, false);
        Resources.Add("InvertedBoolConverter", new InvertedBoolConverter());

        var titleBar = new AppTitleBar();
        titleBar.SetValue(AppTitleBar.LeftImageProperty, ImageSource.FromFile("ic_permits_blue_alpha.png"));
        titleBar.SetValue(AppTitleBar.LeftImageVisibleProperty, true);
        titleBar.SetValue(AppTitleBar.ImageLeftTicknesProperty, new Thickness(12, 0, 0, 0));
        titleBar.SetBinding(AppTitleBar.TitleTextProperty, Translate("PensionCalculator"));
        titleBar.SetBinding(AppTitleBar.RightImageClickedProperty, new Binding("GoBackCommand"));

        var pensionCaptionSpan = new Span();
        pensionCaptionSpan.SetBinding(Span.TextProperty, Translate("CalculatedPension"));
        var pensionCaptionLabel = new Label
        {
            Margin = new Thickness(12, 0, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "Onest",
            FontSize = 14,
            FormattedText = new FormattedString { Spans = { pensionCaptionSpan, new Span { Text = ":" } } }
        };
        pensionCaptionLabel.SetAppTheme(Label.TextColorProperty, Resource("HumanWhite"), Resource("HumanBlack"));

        var pensionSumLabel = new Label
        {
            Margin = new Thickness(0, 0, 12, 0),
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "OnestBold",
            FontSize = 22
        };
        Grid.SetColumn(pensionSumLabel, 2);
        pensionSumLabel.SetAppTheme(Label.TextColorProperty, Resource("HumanWhite"), Resource("HumanBlack"));
        pensionSumLabel.SetBinding(Label.TextProperty, new Binding("CalculatedPensionSum"));

        var pensionGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            Children = { pensionCaptionLabel, pensionSumLabel }
        };

        var pensionBorder = new Border
        {
            Margin = new Thickness(25, 0),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            StrokeThickness = 0,
            HeightRequest = 50,
            Content = pensionGrid
        };
        pensionBorder.SetAppTheme(BackgroundColorProperty, Resource("Blue_34709B"), Resource("Blue_C5DFF1"));

        var detailsGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            Margin = new Thickness(25, 14, 25, 0),
            ColumnSpacing = 8,
            RowSpacing = 12,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star)),
            Children =
            {
                CreateDetailCell("DateOfRetirement", "DatePension", 0, 0),
                CreateDetailCell("ContributionPeriodYears", "StageQuantum", 1, 0),
                CreateDetailCell("AverageInsuredIncome", "AverageMonthly", 0, 1),
                CreateDetailCell("ContributionPeriodAfter1999", "StageQuantumAfter1999", 1, 1)
            }
        };

        var contributionPeriodEntry = CreateNumericEntry(
            new Thickness(12, 25, 12, 0),
            "ContributionPeriodUntil1999TextChangedCommand",
            "ContributionPeriodUntil1999",
            "YearsOfInternship");

        var potentialPeriodEntry = CreateNumericEntry(
            new Thickness(12, 8, 12, 0),
            "PotentialContributionPeriodTextChangedCommand",
            "PotentialContributionPeriod",
            "YearsOfInternship");

        var salaryEntry = CreateNumericEntry(
            new Thickness(12, 8, 12, 0),
            "SalaryInMDLTextChangedCommand",
            "PotentialAverageMonthlySalary",
            "SalaryInMDL");

        var calculateButton = new BlackButton
        {
            Margin = new Thickness(0, 24, 0, 24),
            HorizontalOptions = LayoutOptions.Center
        };
        calculateButton.SetBinding(BlackButton.ButtonTextProperty, Translate("Calculate"));
        calculateButton.SetBinding(BlackButton.ClickableProperty, new Binding("ButtonClickable"));
        calculateButton.SetBinding(BlackButton.OnButtonClickedProperty, new Binding("CalculateButtonClickedCommand"));

        var formStack = new StackLayout
        {
            Children =
            {
                pensionBorder,
                detailsGrid,
                contributionPeriodEntry,
                potentialPeriodEntry,
                salaryEntry,
                calculateButton
            }
        };

        var scrollView = new ScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = formStack
        };

        var contentStack = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Children = { titleBar, scrollView }
        };

        var loadingFrame = new Frame
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            CornerRadius = 0f,
            Content = new ActivityIndicator
            {
                IsRunning = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            }
        };
        loadingFrame.SetBinding(IsVisibleProperty, new Binding("IsRequestOngoing"));
        loadingFrame.SetAppTheme(BackgroundColorProperty, Resource("BottomSheetBackgroundLight"), Resource("BottomSheetBackgroundDark"));

        var rootGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            IgnoreSafeArea = true,
            Children = { contentStack, loadingFrame }
        };

        Content = rootGrid;
    }

    /// <summary>
    /// For example, ("DateOfRetirement", "DatePension", 0, 0) produces the top-left cell of the
    /// details grid.
    /// </summary>
    private static VerticalStackLayout CreateDetailCell(string captionKey, string valuePath, int column, int row)
    {
        var captionSpan = new Span();
        captionSpan.SetBinding(Span.TextProperty, Translate(captionKey));
        var captionLabel = new Label
        {
            FontSize = 12,
            FontFamily = "Onest",
            FormattedText = new FormattedString { Spans = { captionSpan, new Span { Text = ":" } } }
        };
        captionLabel.SetAppTheme(Label.TextColorProperty, Resource("HumanBlack"), Resource("HumanWhite"));

        var valueLabel = new Label
        {
            FontSize = 22,
            Margin = new Thickness(0, 4, 0, 0),
            FontFamily = "OnestMedium"
        };
        valueLabel.SetBinding(Label.TextProperty, new Binding(valuePath));
        valueLabel.SetAppTheme(Label.TextColorProperty, Resource("HumanBlack"), Resource("HumanWhite"));

        var cell = new VerticalStackLayout { Children = { captionLabel, valueLabel } };
        Grid.SetColumn(cell, column);
        Grid.SetRow(cell, row);
        return cell;
    }

    private static DefaultEntry CreateNumericEntry(Thickness margin, string textChangedCommandPath, string nameKey, string placeholderKey)
    {
        var entry = new DefaultEntry { Margin = margin };
        entry.SetValue(DefaultEntry.KeyboardTypeProperty, Keyboard.Numeric);
        // Text changes go to the view-model command named by textChangedCommandPath.
        entry.SetBinding(DefaultEntry.OnTextChangedProperty, new Binding(textChangedCommandPath));
        entry.SetBinding(DefaultEntry.NameProperty, Translate(nameKey));
        entry.SetBinding(DefaultEntry.PlaceholderProperty, Translate(placeholderKey));
        return entry;
    }

    private static BindingBase Translate(string key) =>
        ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null!);

    /// <summary>
    /// Returns null rather than throwing when there is no current application or the key is absent.
    /// </summary>
    private static object? Resource(string key) =>
        Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
}
