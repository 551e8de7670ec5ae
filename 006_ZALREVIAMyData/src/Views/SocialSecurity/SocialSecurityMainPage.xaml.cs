/*
 * Builds the social security page in code. It has a header with date filters, a refreshable
 * employer list, an advanced filter panel that swaps with the list on ShowAdvancedFilterPage, and
 * a busy overlay, all bound to the view model.
 */
using CommunityToolkit.Maui.Converters;
using ZALREVIA.MyData.Src.Components;
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Shared.Views;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace ZALREVIA.MyData.Src.Views.SocialSecurity;

public partial class SocialSecurityMainPage : ContentPage
{
    public SocialSecurityMainPage(SocialSecurityMainViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
    }

    private void InitializeComponent()
    {
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetTabBarIsVisible(this, false);
        this.SetAppTheme(VisualElement.BackgroundColorProperty, GetResource("DefaultSheetBackgroundColor"), GetResource("DefaultSheetDarkBackgroundColor"));

        var invertedBoolConverter = new InvertedBoolConverter();
        Resources.Add("InvertedBoolConverter", invertedBoolConverter);

        var rootGrid = new Grid();

        var contentGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        // Header with title bar and quick date filters
        var headerLayout = new VerticalStackLayout();

        var titleBar = new AppTitleBar();
        titleBar.SetBinding(AppTitleBar.TitleTextProperty, Translate("SocialSecurity"));
        titleBar.SetBinding(AppTitleBar.RightImageClickedProperty, new Binding("GoBackCommand"));
        headerLayout.Children.Add(titleBar);

        var dateFilters = new DateFilters();
        dateFilters.SetBinding(DateFilters.OnFilterClickedProperty, new Binding("FilterChangedCommand"));
        dateFilters.SetBinding(DateFilters.FirstFilterTextProperty, Translate("LastYear"));
        dateFilters.SetBinding(DateFilters.SecondFilterTextProperty, Translate("Last3Years"));
        dateFilters.SetValue(DateFilters.BackgroundColorProperty, GetResource("Blue_34709B"));
        dateFilters.TextCheckedColor = (Color)GetResource("HumanWhite");
        dateFilters.SetBinding(DateFilters.SelectedFilterProperty, new Binding("CurrentFilter"));
        dateFilters.SetValue(DateFilters.CustomFilterPlacedProperty, SidePlacedEnum.Left);
        dateFilters.SetValue(DateFilters.IconCustomButtonUncheckedProperty, "vc_filter_blue.png");
        dateFilters.SetValue(DateFilters.IconCustomButtonCheckedProperty, "vc_filter_white.png");
        dateFilters.Margin = new Thickness(12, 12, 12, 12);
        headerLayout.Children.Add(dateFilters);

        contentGrid.Children.Add(headerLayout);

        // Contributions list
        var refreshView = new RefreshView();
        Grid.SetRow(refreshView, 1);
        refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshListCommand"));
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));
        refreshView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAdvancedFilterPage", converter: invertedBoolConverter));
        refreshView.VerticalOptions = LayoutOptions.FillAndExpand;

        var listScrollView = new ScrollView();
        var listLayout = new VerticalStackLayout();

        var updatedLabel = new Label
        {
            FontSize = 14,
            Margin = new Thickness(25, 12, 25, 0),
            FontFamily = "Onest"
        };
        updatedLabel.SetAppTheme(Label.TextColorProperty, GetResource("Gray_828282"), GetResource("Profile_MGray1"));
        var updatedText = new FormattedString();
        var updatedTitleSpan = new Span();
        updatedTitleSpan.SetBinding(Span.TextProperty, Translate("Updated"));
        updatedText.Spans.Add(updatedTitleSpan);
        updatedText.Spans.Add(new Span { Text = ": " });
        var updatedValueSpan = new Span();
        updatedValueSpan.SetBinding(Span.TextProperty, new Binding("LastUpdated"));
        updatedText.Spans.Add(updatedValueSpan);
        updatedLabel.FormattedText = updatedText;
        listLayout.Children.Add(updatedLabel);

        var emptyListLabel = new Label();
        emptyListLabel.SetBinding(Label.TextProperty, Translate("NoSocialSecurityInformationFound"));
        emptyListLabel.SetAppTheme(Label.TextColorProperty, GetResource("HumanBlack"), GetResource("HumanWhite"));
        emptyListLabel.Margin = new Thickness(24, 24, 24, 12);
        emptyListLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowEmptyListPlaceholder"));
        emptyListLabel.FontFamily = "Onest";
        emptyListLabel.FontSize = 18;
        listLayout.Children.Add(emptyListLabel);

        var totalLabel = new Label
        {
            FontSize = 18,
            FontFamily = "Onest"
        };
        totalLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowEmptyListPlaceholder", converter: invertedBoolConverter));
        totalLabel.Margin = new Thickness(25, 8, 25, 10);
        var totalText = new FormattedString();
        var totalTitleSpan = new Span();
        totalTitleSpan.SetBinding(Span.TextProperty, Translate("TotalContributions"));
        totalText.Spans.Add(totalTitleSpan);
        totalText.Spans.Add(new Span { Text = ": " });
        var totalValueSpan = new Span();
        totalValueSpan.SetBinding(Span.TextProperty, new Binding("TotalContributions"));
        totalValueSpan.FontFamily = "OnestBold";
        totalText.Spans.Add(totalValueSpan);
        totalText.Spans.Add(new Span { Text = " MDL" });
        totalLabel.FormattedText = totalText;
        listLayout.Children.Add(totalLabel);

        var employersView = new CollectionView();
        employersView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DisplayedEmployers"));
        employersView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowEmptyListPlaceholder", converter: invertedBoolConverter));
        employersView.Margin = new Thickness(12, 12, 12, 12);
        employersView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 12 };
        employersView.ItemTemplate = new DataTemplate(new EmployerItemTemplate { root = this }.LoadDataTemplate);
        listLayout.Children.Add(employersView);

        var actionDropdown = new OtherActionDropdown
        {
            Margin = new Thickness(12, 12, 12, 25)
        };
        actionDropdown.SetBinding(OtherActionDropdown.ItemSelectedProperty, new Binding("DropdownItemSelectedCommand"));
        actionDropdown.SetBinding(OtherActionDropdown.ItemsProperty, new Binding("DropdownItems"));
        listLayout.Children.Add(actionDropdown);

        listScrollView.Content = listLayout;
        refreshView.Content = listScrollView;
        contentGrid.Children.Add(refreshView);

        // Advanced filter panel
        var filterScrollView = new ScrollView();
        filterScrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAdvancedFilterPage"));
        Grid.SetRow(filterScrollView, 1);

        var filterLayout = new VerticalStackLayout();

        var fromGrid = new Grid
        {
            Margin = new Thickness(12, 12, 12, 0)
        };
        var fromDateSelector = new DefaultSelector();
        fromDateSelector.SetBinding(DefaultSelector.HintProperty, Translate("SearchFromPeriod"));
        fromDateSelector.SetAppTheme(DefaultSelector.HintTextColorProperty, GetResource("Gray_828282"), GetResource("Profile_MGray1"));
        fromDateSelector.SetAppTheme(DefaultSelector.BackgroundColorProperty, GetResource("HumanWhite"), GetResource("Gray600"));
        fromDateSelector.SetAppTheme(DefaultSelector.SelectorTextColorProperty, GetResource("HumanBlack"), GetResource("HumanWhite"));
        fromDateSelector.SetValue(DefaultSelector.EndImageProperty, ImageSource.FromFile("ic_calendar.png"));
        fromGrid.Children.Add(fromDateSelector);

        var fromDatePicker = new BorderlessDatePicker();
        fromDatePicker.DateSelected += FromDateSelected;
        fromDatePicker.Opacity = DeviceInfo.Platform == DevicePlatform.iOS ? 0.02 : 0;
        fromGrid.Children.Add(fromDatePicker);
        filterLayout.Children.Add(fromGrid);

        var toGrid = new Grid
        {
            Margin = new Thickness(12, 12, 12, 0)
        };
        var toDateSelector = new DefaultSelector();
        toDateSelector.SetBinding(DefaultSelector.HintProperty, Translate("SearchUpToPeriod"));
        toDateSelector.SetAppTheme(DefaultSelector.HintTextColorProperty, GetResource("Gray_828282"), GetResource("Profile_MGray1"));
        toDateSelector.SetAppTheme(DefaultSelector.BackgroundColorProperty, GetResource("HumanWhite"), GetResource("Gray600"));
        toDateSelector.SetAppTheme(DefaultSelector.SelectorTextColorProperty, GetResource("HumanBlack"), GetResource("HumanWhite"));
        toDateSelector.SetValue(DefaultSelector.EndImageProperty, ImageSource.FromFile("ic_calendar.png"));
        toGrid.Children.Add(toDateSelector);

        var toDatePicker = new BorderlessDatePicker();
        toDatePicker.DateSelected += ToDateSelected;
        toDatePicker.Opacity = DeviceInfo.Platform == DevicePlatform.iOS ? 0.02 : 0;
        toGrid.Children.Add(toDatePicker);
        filterLayout.Children.Add(toGrid);

        var allCompaniesRadioButton = new DefaultRadioButton();
        allCompaniesRadioButton.SetBinding(DefaultRadioButton.CheckedProperty, new Binding("IsAllCompaniesChecked"));
        allCompaniesRadioButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRadioButtons"));
        allCompaniesRadioButton.Margin = new Thickness(25, 25, 25, 0);
        allCompaniesRadioButton.SetBinding(DefaultRadioButton.NameProperty, Translate("AllCompanies"));
        var allCompaniesTap = new TapGestureRecognizer();
        allCompaniesTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AllCompaniesCheckedCommand"));
        allCompaniesRadioButton.GestureRecognizers.Add(allCompaniesTap);
        filterLayout.Children.Add(allCompaniesRadioButton);

        var employerPreviewsView = new CollectionView();
        employerPreviewsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("EmployerModelPreviews"));
        employerPreviewsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRadioButtons"));
        employerPreviewsView.Margin = new Thickness(25, 25, 25, 0);
        employerPreviewsView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 25 };
        employerPreviewsView.ItemTemplate = new DataTemplate(new EmployerPreviewItemTemplate { root = this }.LoadDataTemplate);
        filterLayout.Children.Add(employerPreviewsView);

        var applyButton = new BlackButton();
        applyButton.SetBinding(BlackButton.ButtonTextProperty, Translate("Apply"));
        applyButton.SetValue(BlackButton.ButtonImageProperty, ImageSource.FromFile("ic_verified_circle.png"));
        applyButton.Margin = new Thickness(0, 50, 0, 24);
        applyButton.SetBinding(BlackButton.ClickableProperty, new Binding("ApplyButtonClickable"));
        applyButton.HorizontalOptions = LayoutOptions.Center;
        applyButton.SetBinding(BlackButton.OnButtonClickedProperty, new Binding("ApplyClickedCommand"));
        filterLayout.Children.Add(applyButton);

        filterScrollView.Content = filterLayout;
        contentGrid.Children.Add(filterScrollView);

        rootGrid.Children.Add(contentGrid);

        // Busy overlay
        var busyFrame = new Frame();
        busyFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
        busyFrame.VerticalOptions = LayoutOptions.FillAndExpand;
        busyFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
        busyFrame.CornerRadius = 0f;
        busyFrame.SetAppTheme(VisualElement.BackgroundColorProperty, GetResource("BottomSheetBackgroundLight"), GetResource("BottomSheetBackgroundDark"));

        var busyIndicator = new ActivityIndicator();
        busyIndicator.SetValue(ActivityIndicator.ColorProperty, GetResource("Blue_34709B"));
        busyIndicator.IsRunning = true;
        busyIndicator.VerticalOptions = LayoutOptions.Center;
        busyIndicator.HorizontalOptions = LayoutOptions.Center;
        busyFrame.Content = busyIndicator;
        rootGrid.Children.Add(busyFrame);

        FromDateSelector = fromDateSelector;
        FromDatePicker = fromDatePicker;
        ToDateSelector = toDateSelector;
        ToDatePicker = toDatePicker;

        Content = rootGrid;
    }

    private object? GetResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        // Falls back to the application resources, and returns null when neither dictionary holds
        // the key.
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }

    private static BindingBase Translate(string key) =>
        ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null!);
}
