/*
 * Builds a list screen in code. Title, ItemTemplate and Header are set by the page on the control
 * itself. Everything else binds by path to the binding context it inherits: the back command,
 * update time, total, empty message, items, open, refresh and busy state. The grid stacks the
 * title bar, the screen's filters, the update line and the total in auto-sized rows; the last row
 * fills the rest and overlays the empty message, the pull-to-refresh list and the busy indicator.
 */
using LocalizationResourceManager.Maui;
using ZALREVIA.Shared.Views;

namespace ZALREVIA.MyData.Src.Components;

/// <summary>
/// The body of a "my data" list screen, bound to its MyDataListViewModel: the title bar, when the
/// register was updated, how many records there are (or why there are none), the records drawn
/// with ItemTemplate (a pull reloads them, a tap opens one) and the busy indicator. Header holds
/// a screen's own filters, above the list.
/// </summary>
public class RecordsList : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(RecordsList));
    /// <summary>
    /// Forwarded to the inner CollectionView when set.
    /// </summary>
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RecordsList),
        propertyChanged: (bindable, _, value) => ((RecordsList)bindable)._list.ItemTemplate = (DataTemplate)value);
    /// <summary>
    /// Placed into _header, which sits in row 1 between the title bar and the update line.
    /// </summary>
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(RecordsList),
        propertyChanged: (bindable, _, value) => ((RecordsList)bindable)._header.Content = (View)value);

    /// <summary>
    /// Private, and only used to bind the view model's ListItemClickedCommand into _open, so the
    /// command follows the inherited binding context.
    /// </summary>
    private static readonly BindableProperty OpenProperty = BindableProperty.Create("Open", typeof(System.Windows.Input.ICommand), typeof(RecordsList),
        propertyChanged: (bindable, _, value) => ((RecordsList)bindable)._open = (System.Windows.Input.ICommand)value);
    private System.Windows.Input.ICommand _open;

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

    /// <summary>
    /// Single selection serves only to detect taps; the selection is cleared straight away.
    /// </summary>
    private readonly CollectionView _list = new()
    {
        Margin = new Thickness(0, 12),
        SelectionMode = SelectionMode.Single,
        ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 }
    };
    private readonly ContentView _header = new();

    public RecordsList()
    {
        var titleBar = new AppTitleBar();
        titleBar.SetBinding(AppTitleBar.TitleTextProperty, new Binding(nameof(Title), source: this));
        // The title bar's right image runs the view model's GoBackCommand.
        titleBar.SetBinding(AppTitleBar.RightImageClickedProperty, new Binding("GoBackCommand"));

        var updated = Caption("NotificationUpdateTime", "LastDateUpdateList");
        var total = Caption("InTotal", "TotalItems");
        // The total and the empty message are bound to the same flag, so only one of them is
        // visible at a time.
        total.SetBinding(IsVisibleProperty, new Binding("ShowNoResultFound", converter: new CommunityToolkit.Maui.Converters.InvertedBoolConverter()));
        var empty = new Label { FontFamily = "Onest", FontSize = 18, Margin = new Thickness(37, 35), HorizontalTextAlignment = TextAlignment.Center };
        empty.SetBinding(Label.TextProperty, new Binding("EmptyListMessage"));
        empty.SetBinding(IsVisibleProperty, new Binding("ShowNoResultFound"));

        _list.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items"));
        SetBinding(OpenProperty, new Binding("ListItemClickedCommand"));
        _list.SelectionChanged += (_, e) =>
        {
            // Clearing the selection raises SelectionChanged again with nothing selected; this
            // return ignores that second event.
            if (e.CurrentSelection.FirstOrDefault() is not { } item)
                return;
            // Cleared before opening so the row loses its highlight and the same record can be
            // tapped again.
            _list.SelectedItem = null;
            _open?.Execute(item);
        };
        var refresh = new RefreshView { Content = _list, VerticalOptions = LayoutOptions.FillAndExpand };
        refresh.SetBinding(RefreshView.CommandProperty, new Binding("RefreshListCommand"));
        refresh.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));

        var busy = new ActivityIndicator { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
        busy.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsRequestOngoing"));
        busy.SetBinding(IsVisibleProperty, new Binding("IsRequestOngoing"));

        // Five rows: four auto-sized, then one that takes the remaining height.
        var body = new Grid { RowDefinitions = { new(GridLength.Auto), new(GridLength.Auto), new(GridLength.Auto), new(GridLength.Auto), new(GridLength.Star) } };
        body.Add(titleBar, 0, 0);
        body.Add(_header, 0, 1);
        body.Add(updated, 0, 2);
        body.Add(total, 0, 3);
        // The empty message, the list and the busy indicator share row 4; each one added later is
        // drawn over the ones before it.
        body.Add(empty, 0, 4);
        body.Add(refresh, 0, 4);
        body.Add(busy, 0, 4);
        Content = body;
    }

    /// <summary>
    /// "caption value", the caption translated.
    /// </summary>
    private static Label Caption(string key, string valuePath)
    {
        // Joins the translated caption, a space and the value bound by path, in bold: key
        // "InTotal" with TotalItems 12 reads the translated caption, a space, then "12".
        var caption = new Span();
        caption.SetBinding(Span.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null!));
        var value = new Span { FontFamily = "OnestBold" };
        value.SetBinding(Span.TextProperty, new Binding(valuePath));
        return new Label
        {
            FontFamily = "Onest",
            FontSize = 14,
            Margin = new Thickness(24, 8, 24, 0),
            FormattedText = new FormattedString { Spans = { caption, new Span { Text = " " }, value } }
        };
    }
}
