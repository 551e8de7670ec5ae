// Stand-in for CommunityToolkit.Maui's Popup: on the phone stand-in a popup shows as the top modal page.
namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Popup : Element
{
    public static readonly BindableProperty SizeProperty =
        BindableProperty.Create(nameof(Size), typeof(Size), typeof(Popup), Size.Zero);

    View content;
    ContentPage page;
    INavigation navigation;
    TaskCompletionSource<object> result;

    public View Content
    {
        get => content;
        set
        {
            content = value;
            if (value != null)
                SetInheritedBindingContext(value, BindingContext);
        }
    }

    /// <summary>Background of the page that shows the popup.</summary>
    public Color Color { get; set; }

    /// <summary>Requested size of the content; zero leaves the content's own size.</summary>
    public Size Size
    {
        get => (Size)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    /// <summary>Where the popup sits on a screen; the text screen shows it whole either way.</summary>
    public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Center;

    public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Center;

    /// <summary>On the phone there is nothing outside to tap: this lets the hardware back dismiss it.</summary>
    public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (content != null)
            SetInheritedBindingContext(content, BindingContext);
    }

    /// <summary>Closes the popup; the task of ShowPopupAsync completes with <paramref name="result"/>.</summary>
    public void Close(object result = null) => _ = CloseAsync(result);

    internal async Task<object> Show(Page owner)
    {
        page = new PopupPage(this) { BackgroundColor = Color };
        page.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: this));
        if (content != null && !Size.IsZero)
        {
            content.WidthRequest = Size.Width;
            content.HeightRequest = Size.Height;
        }
        page.Content = content;
        navigation = owner.Navigation;
        result = new TaskCompletionSource<object>();
        var shown = result.Task;
        // A popup is a dialog over its page: the page neither disappears under it nor appears again after it.
        var under = new List<Page> { (owner as Shell)?.CurrentPage, navigation.ModalStack.LastOrDefault() };
        for (Element e = owner; e != null; e = e.Parent)
            under.Add(e as Page);
        under.RemoveAll(p => p == null || !(bool)HasAppeared.GetValue(p));
        under.ForEach(p => HasAppeared.SetValue(p, false));
        await navigation.PushModalAsync(page, false);
        under.ForEach(p => HasAppeared.SetValue(p, true));
        return await shown;
    }

    static readonly System.Reflection.FieldInfo HasAppeared =
        typeof(Page).GetField("_hasAppeared", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

    async Task CloseAsync(object value)
    {
        var closing = result;
        if (closing == null)
            return;
        result = null;
        if (navigation.ModalStack.LastOrDefault() == page)
            await navigation.PopModalAsync(false);
        closing.TrySetResult(value);
    }

    sealed class PopupPage : ContentPage
    {
        readonly Popup popup;

        public PopupPage(Popup popup) => this.popup = popup;

        protected override bool OnBackButtonPressed()
        {
            if (popup.CanBeDismissedByTappingOutsideOfPopup)
                popup.Close();
            return true;
        }
    }
}
