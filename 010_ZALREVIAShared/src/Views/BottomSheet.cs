/*
 * Draws a dimmed overlay with a rounded sheet anchored to the bottom, built entirely in code. It
 * opens and closes the sheet by sliding it up and down over a distance equal to its height.
 * OpenBottomSheet and CloseBottomSheet wrap the animation methods with hiding and restoring a
 * page's tab bar, and the animation methods can also be called directly. The control stays
 * invisible until it is opened and is hidden again after closing, while it fills its parent
 * horizontally and vertically.
 */
using Microsoft.Maui.Controls.Shapes;

namespace ZALREVIA.Shared.Views;

/// <summary>
/// A sheet that slides up from the bottom over a dimmed page. Its children go into
/// BottomSheetContent; a tap on the dimmed area closes it and raises Dismissed.
/// </summary>
[ContentProperty(nameof(BottomSheetContent))]
public class BottomSheet : ContentView
{
    /// <summary>
    /// Animation length in milliseconds, the same in both directions.
    /// </summary>
    const uint duration = 250;

    public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(BottomSheet), string.Empty);
    public static readonly BindableProperty HeaderVisibilityProperty = BindableProperty.Create(nameof(HeaderVisibility), typeof(bool), typeof(BottomSheet), true);
    public static readonly BindableProperty SheetHeightProperty = BindableProperty.Create(nameof(SheetHeight), typeof(double), typeof(BottomSheet), 300d);

    public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
    public bool HeaderVisibility { get => (bool)GetValue(HeaderVisibilityProperty); set => SetValue(HeaderVisibilityProperty, value); }
    public double SheetHeight { get => (double)GetValue(SheetHeightProperty); set => SetValue(SheetHeightProperty, value); }

    /// <summary>
    /// Children written inside the control in XAML land here through the ContentProperty attribute,
    /// below the header.
    /// </summary>
    public VerticalStackLayout BottomSheetContent { get; } = new();

    public bool IsSheetOpen { get; private set; }

    /// <summary>
    /// Runs when the user closes the sheet by tapping outside it, not on CloseBottomSheet.
    /// </summary>
    public Action Dismissed;

    private readonly Border _sheet;
    private Page _page;

    public BottomSheet()
    {
        IsVisible = false;
        VerticalOptions = LayoutOptions.Fill;
        HorizontalOptions = LayoutOptions.Fill;

        var fader = new BoxView { Color = Colors.Black, Opacity = 0.4 };
        var tap = new TapGestureRecognizer();
        // Closing is awaited first, so Dismissed handlers see the sheet already hidden and the tab
        // bar restored.
        tap.Tapped += async (_, _) =>
        {
            await CloseBottomSheet();
            Dismissed?.Invoke();
        };
        fader.GestureRecognizers.Add(tap);

        var header = new Label { FontFamily = "Onest", FontSize = 18, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(24, 16) };
        // Bound to this control itself, not to the BindingContext, so the header follows
        // HeaderText and HeaderVisibility.
        header.SetBinding(Label.TextProperty, new Binding(nameof(HeaderText), source: this));
        header.SetBinding(IsVisibleProperty, new Binding(nameof(HeaderVisibility), source: this));

        _sheet = new Border
        {
            VerticalOptions = LayoutOptions.End,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20, 20, 0, 0) },
            Content = new VerticalStackLayout { Children = { header, BottomSheetContent } }
        };
        // The sheet is white in the light theme and black in the dark theme.
        _sheet.SetAppThemeColor(BackgroundColorProperty, Colors.White, Colors.Black);
        _sheet.SetBinding(HeightRequestProperty, new Binding(nameof(SheetHeight), source: this));

        // Grid children overlap: the fader fills the whole area and the sheet sits on top of it at
        // the bottom.
        Content = new Grid { Children = { fader, _sheet } };
    }

    /// <summary>
    /// The page, when given, hides its tab bar while the sheet is open.
    /// </summary>
    public Task OpenBottomSheet(Page page = null)
    {
        _page = page;
        // Stored so that CloseBottomSheet can show the tab bar again on the same page.
        if (_page != null)
            Shell.SetTabBarIsVisible(_page, false);
        return AnimateOpenSheet(true);
    }

    public Task CloseBottomSheet()
    {
        if (_page != null)
            Shell.SetTabBarIsVisible(_page, true);
        return AnimateCloseSheet(true);
    }

    public async Task AnimateOpenSheet(bool animated)
    {
        IsSheetOpen = true;
        IsVisible = true;
        // Without a handler the view is not yet on screen, so the slide is skipped and the sheet
        // simply appears in place.
        if (animated && Handler != null)
        {
            // The sheet starts one sheet height below its rest position and slides up to 0; with
            // the default height of 300 it moves from 300 to 0 over 250 ms.
            _sheet.TranslationY = SheetHeight;
            await _sheet.TranslateToAsync(0, 0, duration, Easing.SinOut);
        }
        // Ensures the sheet ends exactly at rest, including when the slide was skipped.
        _sheet.TranslationY = 0;
    }

    public async Task AnimateCloseSheet(bool animated)
    {
        // The flag drops before the slide, but the view hides only after the slide ends, so the
        // sheet stays visible while it moves out.
        IsSheetOpen = false;
        if (animated && Handler != null)
            await _sheet.TranslateToAsync(0, SheetHeight, duration, Easing.SinIn);
        IsVisible = false;
    }

    public void RemoveContent(View view) => BottomSheetContent.Remove(view);
}
