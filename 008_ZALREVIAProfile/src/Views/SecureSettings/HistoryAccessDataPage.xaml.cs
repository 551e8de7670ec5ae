/*
 * Builds the access-history screen in code and binds it to a new HistoryAccessDataViewModel. The
 * screen has a title bar, preset date-range filters, a last-update line, an empty-state message
 * and a pull-to-refresh list of access cards. The list and the custom filter panel take turns on
 * screen: both bind to CustomFilterClicked, and the list's binding is inverted. In the custom
 * panel, each date selector shares a grid cell with a hidden date picker added after it. Picking a
 * date writes the formatted text into that selector and limits the range of the other picker. A
 * frame with a spinner covers the page while IsRequestOngoing is true.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Profile.ViewModels.SecureSettings;
using ZALREVIA.Shared.Views;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Xaml;
using System.Runtime.CompilerServices;

namespace ZALREVIA.Profile.Views.SecureSettings;

public partial class HistoryAccessDataPage : ContentPage
{
    /// <summary>
    /// These fields are assigned only in InitializeComponent, so the date handlers rely on it
    /// having run before any picker fires.
    /// </summary>
    private DateFilters MyDateFilters;
    private Grid CustomFilter;
    private DefaultSelector FromDateSelector;
    private BorderlessDatePicker FromDatePicker;
    private DefaultSelector ToDateSelector;
    private BorderlessDatePicker ToDatePicker;

	public HistoryAccessDataPage()
	{
		// The view tree is built first and the view model is assigned afterwards, so every
		// path-based binding resolves against that view model once it is set.
		InitializeComponent();
		BindingContext = new HistoryAccessDataViewModel();
	}

    private void FromDateSelected(object sender, DateChangedEventArgs e)
    {
        if (sender != null && sender is DatePicker picker)
        {
            // The chosen start date becomes the end picker's minimum, so the range cannot end
            // before it starts.
            ToDatePicker.MinimumDate = picker.Date;
            // Date is read as nullable, so a null date leaves the selector text null rather than
            // throwing.
            FromDateSelector.Typed = picker.Date?.ToString("dd.MM.yyyy");
        }
    }

    private void ToDateSelected(object sender, DateChangedEventArgs e)
    {
        if (sender != null && sender is DatePicker picker)
        {
            // The chosen end date becomes the start picker's maximum, mirroring FromDateSelected.
            FromDatePicker.MaximumDate = picker.Date;
            ToDateSelector.Typed = picker.Date?.ToString("dd.MM.yyyy");
        }
    }

    private void InitializeComponent()
    {
        var invertedBoolConverter = new InvertedBoolConverter();
        Resources = new ResourceDictionary { { "InvertedBoolConverter", invertedBoolConverter } };

        SetThemeColor(this, BackgroundColorProperty, "Gray0", "HumanBlack");
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetTabBarIsVisible(this, false);

        var mainLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

        var titleBar = new AppTitleBar();
        titleBar.SetBinding(AppTitleBar.TitleTextProperty, Translate("SecureSettingsHistoryAccesData"));
        titleBar.SetBinding(AppTitleBar.RightImageClickedProperty, "CloseCommand");
        mainLayout.Children.Add(titleBar);

        MyDateFilters = new DateFilters();
        MyDateFilters.SetBinding(DateFilters.OnFilterClickedProperty, "SelectRangeFilterClickedCommand");
        MyDateFilters.SetBinding(DateFilters.FirstFilterTextProperty, Translate("LastMonth"));
        MyDateFilters.SetBinding(DateFilters.SecondFilterTextProperty, Translate("LastYear"));
        MyDateFilters.SetValue(DateFilters.BackgroundColorProperty, Color.FromRgb(107, 80, 164));
        MyDateFilters.TextCheckedColor = Colors.White;
        MyDateFilters.SetBinding(DateFilters.SelectedFilterProperty, "CurrentFilter");
        MyDateFilters.SetValue(DateFilters.CustomFilterPlacedProperty, SidePlacedEnum.Left);
        MyDateFilters.SetValue(DateFilters.IconCustomButtonUncheckedProperty, "ic_settings_filter_purple.png");
        MyDateFilters.SetValue(DateFilters.IconCustomButtonCheckedProperty, "ic_settings_filter_white.png");
        MyDateFilters.SetValue(View.MarginProperty, new Thickness(8, 12, 8, 0));
        mainLayout.Children.Add(MyDateFilters);

        var updateTimeLabel = new Label { Margin = new Thickness(24), FontSize = 14 };
        SetThemeColor(updateTimeLabel, Label.TextColorProperty, "Gray_828282", "Profile_MGray1");
        updateTimeLabel.FontFamily = "Onest";
        var updateTimeTitle = new Span();
        updateTimeTitle.SetBinding(Span.TextProperty, Translate("NotificationUpdateTime"));
        var updateTimeValue = new Span();
        updateTimeValue.SetBinding(Span.TextProperty, "LastDateUpdateList");
        var updateTimeText = new FormattedString();
        updateTimeText.Spans.Add(updateTimeTitle);
        updateTimeText.Spans.Add(new Span { Text = " " });
        updateTimeText.Spans.Add(updateTimeValue);
        updateTimeLabel.FormattedText = updateTimeText;
        mainLayout.Children.Add(updateTimeLabel);

        var noResultLabel = new Label { Margin = new Thickness(24) };
        noResultLabel.SetBinding(IsVisibleProperty, "ShowNoResultFound");
        noResultLabel.SetBinding(Label.TextProperty, Translate("NoHistoryAccessEntry"));
        SetThemeColor(noResultLabel, Label.TextColorProperty, "HumanBlack", "HumanWhite");
        noResultLabel.FontFamily = "Onest";
        noResultLabel.FontSize = 18;
        noResultLabel.HorizontalOptions = LayoutOptions.Center;
        noResultLabel.HorizontalTextAlignment = TextAlignment.Center;
        mainLayout.Children.Add(noResultLabel);

        var refreshView = new RefreshView { Margin = new Thickness(12, 0, 12, 8) };
        refreshView.SetBinding(IsVisibleProperty, new Binding("CustomFilterClicked", BindingMode.TwoWay, invertedBoolConverter));
        refreshView.SetBinding(RefreshView.CommandProperty, "RefreshListCommand");
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        refreshView.VerticalOptions = LayoutOptions.FillAndExpand;

        var historyList = new CollectionView();
        historyList.SetBinding(IsVisibleProperty, new Binding("ShowNoResultFound", BindingMode.TwoWay, invertedBoolConverter));
        historyList.SetBinding(ItemsView.ItemsSourceProperty, "HistoryList");
        historyList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 12 };
        historyList.ItemTemplate = new DataTemplate(LoadHistoryItemTemplate);
        refreshView.Content = historyList;
        mainLayout.Children.Add(refreshView);

        var customFilterScroll = new ScrollView();
        customFilterScroll.SetBinding(IsVisibleProperty, "CustomFilterClicked");

        CustomFilter = new Grid
        {
            Margin = new Thickness(24, 0, 24, 0),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto))
        };

        var fromDateGrid = new Grid();
        Grid.SetRow(fromDateGrid, 0);
        FromDateSelector = CreateDateSelector("SearchFromPeriod");
        fromDateGrid.Children.Add(FromDateSelector);
        FromDatePicker = CreateHiddenDatePicker(FromDateSelected);
        FromDatePicker.SetBinding(DatePicker.DateProperty, "FromDate");
        fromDateGrid.Children.Add(FromDatePicker);
        CustomFilter.Children.Add(fromDateGrid);

        var toDateGrid = new Grid();
        Grid.SetRow(toDateGrid, 1);
        ToDateSelector = CreateDateSelector("SearchUpToPeriod");
        toDateGrid.Children.Add(ToDateSelector);
        ToDatePicker = CreateHiddenDatePicker(ToDateSelected);
        ToDatePicker.SetBinding(DatePicker.DateProperty, "ToDate");
        toDateGrid.Children.Add(ToDatePicker);
        CustomFilter.Children.Add(toDateGrid);

        var allAccessOption = CreateAccessOption("AllAccessHistoryCommand", "AllHistoryIcon", "All");
        allAccessOption.Margin = new Thickness(0, 24, 0, 0);
        Grid.SetRow(allAccessOption, 2);
        CustomFilter.Children.Add(allAccessOption);

        var ownAccessOption = CreateAccessOption("OwnAccessHistoryCommand", "OwnHistoryIcon", "YourAccess");
        Grid.SetRow(ownAccessOption, 3);
        Grid.SetColumnSpan(ownAccessOption, 2);
        CustomFilter.Children.Add(ownAccessOption);

        var applyButton = new BlackButton();
        applyButton.SetBinding(BlackButton.ButtonTextProperty, Translate("Apply"));
        applyButton.SetValue(BlackButton.ButtonImageProperty, ImageSource.FromFile("ic_verified_circle.png"));
        applyButton.SetValue(Grid.RowProperty, 4);
        applyButton.SetValue(View.MarginProperty, new Thickness(0, 24, 0, 0));
        applyButton.SetBinding(BlackButton.ClickableProperty, "ApplyButtonClickable");
        applyButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
        applyButton.SetBinding(BlackButton.OnButtonClickedProperty, "ApplyOtherFiltersCommand");
        CustomFilter.Children.Add(applyButton);

        customFilterScroll.Content = new StackLayout { Children = { CustomFilter } };
        mainLayout.Children.Add(customFilterScroll);

        var loadingOverlay = new Frame();
        loadingOverlay.SetBinding(IsVisibleProperty, "IsRequestOngoing");
        loadingOverlay.VerticalOptions = LayoutOptions.FillAndExpand;
        loadingOverlay.HorizontalOptions = LayoutOptions.FillAndExpand;
        SetThemeColor(loadingOverlay, BackgroundColorProperty, "BottomSheetBackgroundLight", "BottomSheetBackgroundDark");

        var loadingIndicator = new ActivityIndicator
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        loadingIndicator.SetValue(ActivityIndicator.ColorProperty, Resource("PurpleMain"));
        loadingIndicator.IsRunning = true;
        loadingOverlay.Content = loadingIndicator;

        var rootGrid = new Grid();
        rootGrid.Children.Add(mainLayout);
        rootGrid.Children.Add(loadingOverlay);
        Content = rootGrid;
    }

    /// <summary>
    /// One access: who, why and when; a tap opens it through the page's view model.
    /// </summary>
    private object LoadHistoryItemTemplate()
    {
        var card = new Border { Padding = new Thickness(20, 16), Stroke = Brush.Transparent, StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 8 } };
        SetThemeColor(card, BackgroundColorProperty, "HumanWhite", "SecondaryBackgroundDark");
        var tap = new TapGestureRecognizer();
        // The card's own context is one list item, so the command is found on the nearest ancestor
        // whose BindingContext is the page's view model.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenDetailsCommand",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(HistoryAccessDataViewModel))));
        // The binding path "." passes the whole tapped item as the command parameter.
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        card.GestureRecognizers.Add(tap);

        var entity = new Label { FontSize = 18, FontFamily = "OnestMedium" };
        entity.SetBinding(Label.TextProperty, "LegalEntity");
        SetThemeColor(entity, Label.TextColorProperty, "HumanBlack", "HumanWhite");
        var reason = new Label { FontSize = 14, FontFamily = "Onest" };
        reason.SetBinding(Label.TextProperty, "LegalReason");
        SetThemeColor(reason, Label.TextColorProperty, "HumanBlack", "HumanWhite");
        var time = new Label { FontSize = 14, FontFamily = "Onest" };
        // Shows the access time as day.month.year hour:minute, for example 05.01.2023 14:30.
        time.SetBinding(Label.TextProperty, new Binding("Time", stringFormat: "{0:dd.MM.yyyy HH:mm}"));
        SetThemeColor(time, Label.TextColorProperty, "Gray_828282", "Profile_MGray1");

        card.Content = new VerticalStackLayout { Spacing = 4, Children = { entity, reason, time } };
        return card;
    }

    private static DefaultSelector CreateDateSelector(string hintKey)
    {
        var selector = new DefaultSelector();
        selector.SetBinding(DefaultSelector.HintProperty, Translate(hintKey));
        SetThemeColor(selector, DefaultSelector.HintTextColorProperty, "Gray_828282", "Profile_MGray1");
        SetThemeColor(selector, DefaultSelector.BackgroundColorProperty, "HumanWhite", "Gray600");
        SetThemeColor(selector, DefaultSelector.SelectorTextColorProperty, "HumanBlack", "HumanWhite");
        selector.SetValue(DefaultSelector.EndImageProperty, ImageSource.FromFile("ic_calendar.png"));
        return selector;
    }

    private static BorderlessDatePicker CreateHiddenDatePicker(EventHandler<DateChangedEventArgs> dateSelected)
    {
        var picker = new BorderlessDatePicker();
        picker.DateSelected += dateSelected;
        // The picker sits above the selector in the same cell and stays in layout. Its opacity is
        // 0.02 on iOS and 0 elsewhere, so it is not visibly drawn over the selector text.
        picker.Opacity = DeviceInfo.Platform == DevicePlatform.iOS ? 0.02 : 0;
        return picker;
    }

    private static HorizontalStackLayout CreateAccessOption(string commandPath, string iconPath, string textKey)
    {
        // Each option starts hidden. Its tap command binds by path against the inherited
        // view-model context.
        var option = new HorizontalStackLayout
        {
            IsVisible = false,
            Padding = new Thickness(0, 12)
        };

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        option.GestureRecognizers.Add(tap);

        var icon = new Image
        {
            VerticalOptions = LayoutOptions.Center,
            Aspect = Aspect.Center
        };
        icon.SetBinding(Image.SourceProperty, iconPath);
        option.Children.Add(icon);

        var label = new Label
        {
            Margin = new Thickness(12, 0),
            FontSize = 18,
            FontFamily = "Onest"
        };
        label.SetBinding(Label.TextProperty, Translate(textKey));
        label.VerticalOptions = LayoutOptions.Center;
        option.Children.Add(label);

        return option;
    }

    private static BindingBase Translate(string key) =>
        ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);

    private static object Resource(string key) =>
        Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;

    private static void SetThemeColor(BindableObject target, BindableProperty property, string lightKey, string darkKey) =>
        target.SetAppThemeColor(property, (Color)Resource(lightKey), (Color)Resource(darkKey));
}
