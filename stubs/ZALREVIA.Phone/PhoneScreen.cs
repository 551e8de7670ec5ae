// Stand-in for the phone's screen and touch: the shown page as numbered text lines, and the user's touches on them.
using System.Collections;
using System.Text;
using Microsoft.Maui.Controls.Internals;

namespace ZALREVIA.Phone;

class PhoneScreen
{
    readonly List<(object Target, string Text)> targets = new();
    readonly Dictionary<Element, Dictionary<object, Element>> itemViews = new();
    readonly StringBuilder text = new();

    /// <summary>A list item the user can select: its list, the item and its view.</summary>
    record ListItem(Element List, object Item, Element View);

    /// <summary>A tab of the Shell's tab bar.</summary>
    record ShellTab(ShellSection Section);

    public static Page TopPage(Window window)
    {
        Page page = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        while (true)
        {
            var inner = page switch
            {
                Shell s => s.Navigation.ModalStack.LastOrDefault() ?? s.CurrentPage,
                NavigationPage n => n.CurrentPage,
                TabbedPage t => t.CurrentPage,
                FlyoutPage f => f.Detail,
                _ => null,
            };
            if (inner == null || inner == page) return page;
            page = inner;
        }
    }

    public string Render(Window window)
    {
        targets.Clear();
        text.Clear();
        var page = TopPage(window);
        var where = window.Page is Shell shell ? " " + shell.CurrentState?.Location : "";
        var dark = Application.Current?.RequestedTheme == AppTheme.Dark ? " (dark theme)" : "";
        Line(0, $"== {page?.Title}{where}{dark} ==");
        if (page != null)
        {
            foreach (var item in page.ToolbarItems)
                if (item.IsEnabled) Target(0, item, "toolbar: " + item.Text);
            Walk(page, 0, false);
        }
        if (window.Page is Shell tabsShell && page != null && Shell.GetTabBarIsVisible(page) && tabsShell.CurrentItem?.Items.Count > 1
            && window.Navigation.ModalStack.Count == 0 && tabsShell.Navigation.ModalStack.Count == 0)
        {
            Line(0, "-- tabs --");
            foreach (var section in tabsShell.CurrentItem.Items.Where(s => s.IsVisible))
                Target(1, new ShellTab(section), (section == tabsShell.CurrentItem.CurrentItem ? "* " : "") + section.Title);
        }
        if (PhoneEssentials.Pending is { } q)
        {
            Line(0, $"-- {q.Kind}: {q.Text} --");
            for (int i = 0; i < q.Choices.Length; i++) Line(1, $"<{i + 1}> {q.Choices[i]}");
            Line(0, "(answer TEXT)");
        }
        return text.ToString();
    }

    void Line(int depth, string line) => text.Append(' ', depth * 2).AppendLine(line);

    void Target(int depth, object target, string line)
    {
        targets.Add((target, line));
        Line(depth, $"[{targets.Count}] {line}");
    }

    /// <summary>A tap area inside a custom button whose Clickable is false (it is greyed and ignores taps).</summary>
    static bool Greyed(Element e) => e.Parent is { } p && p is not Page && (p.GetType().GetProperty("Clickable")?.GetValue(p) is false || Greyed(p));

    static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    /// <summary>Prints an element and what it holds; <paramref name="quiet"/> leaves out text already shown by a tappable parent.</summary>
    void Walk(Element e, int depth, bool quiet)
    {
        if (e is VisualElement { IsVisible: false }) return;
        switch (e)
        {
            case Button b:
                Target(depth, b, $"<{b.Text}>" + (b.IsEnabled ? "" : " (disabled)"));
                return;
            case ImageButton ib:
                Target(depth, ib, $"<image {Name(ib.Source)}>" + (ib.IsEnabled ? "" : " (disabled)"));
                return;
            case SearchBar sb:
                Target(depth, sb, $"search: \"{sb.Text}\" ({sb.Placeholder})");
                return;
            case Entry en:
                Target(depth, en, $"entry: \"{(en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text)}\" ({en.Placeholder})" + (en.IsEnabled && !en.IsReadOnly ? "" : " (read-only)"));
                return;
            case Editor ed:
                Target(depth, ed, $"editor: \"{ed.Text}\" ({ed.Placeholder})");
                return;
            case Picker p:
                Target(depth, p, $"picker {p.Title}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")} of {string.Join(" | ", p.Items)}");
                return;
            case DatePicker dp:
                Target(depth, dp, $"date: {dp.Date:yyyy-MM-dd}");
                return;
            case TimePicker tp:
                Target(depth, tp, $"time: {tp.Time:hh\\:mm}");
                return;
            case Switch sw:
                Target(depth, sw, "switch: " + (sw.IsToggled ? "on" : "off"));
                return;
            case CheckBox cb:
                Target(depth, cb, cb.IsChecked ? "[x]" : "[ ]");
                return;
            case RadioButton rb:
                Target(depth, rb, (rb.IsChecked ? "(o) " : "( ) ") + (rb.Content is View cv ? TextOf(cv) : rb.Content));
                return;
            case WebView { Handler: PhoneWebView web }:
                Line(depth, "web: " + web.Url + (web.Title is { Length: > 0 } title ? $" \"{title}\"" : ""));
                foreach (var part in web.Parts)
                    if (part is PhoneWebView.Link link) Target(depth + 1, link, $"<{link.Text}>");
                    else Line(depth + 1, (string)part);
                return;
            case WebView wv:
                Line(depth, "web: " + (wv.Source as UrlWebViewSource)?.Url);
                return;
            case BarcodeScanner.Mobile.CameraView:
                Line(depth, "(camera: scan TEXT)");
                return;
            case ActivityIndicator ai:
                if (ai.IsRunning) Line(depth, "(loading)");
                return;
        }
        if (e is RefreshView { Command: not null } rv) Target(depth, rv, "(pull to refresh)");
        if (Tappable(e))
        {
            Target(depth, e, (TextOf(e) is { Length: > 0 } t ? t : e is Image img ? $"image {Name(img.Source)}" : e.GetType().Name) + (Greyed(e) ? " (disabled)" : ""));
            depth++;
            quiet = true;
        }
        else if (!quiet && e is Label l && LabelText(l) is { Length: > 0 } lt)
            Line(depth, lt);

        if (e is ItemsView iv) Items(iv, iv.ItemsSource, depth, quiet);
        else foreach (var child in Children(e)) Walk(child, depth, quiet);
    }

    static IEnumerable<Element> Children(Element e) => (e switch
    {
        ContentView { ControlTemplate: null } cv => new Element[] { cv.Content },
        Border b => new Element[] { b.Content },
        ScrollView s => new Element[] { s.Content },
        ContentPage p => new Element[] { p.Content },
        _ => ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>(),
    }).Where(x => x != null);

    static string LabelText(Label l) => l.FormattedText is { } f ? string.Concat(f.Spans.Select(s => s.Text)) : l.Text;

    static string Name(ImageSource source) => source switch
    {
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString(),
        FontImageSource g => g.Glyph,
        _ => source?.GetType().Name,
    };

    /// <summary>The texts that an element shows, in order.</summary>
    static string TextOf(Element e)
    {
        if (e is VisualElement { IsVisible: false }) return "";
        if (e is Label l) return LabelText(l) ?? "";
        if (e is Button or ItemsView) return "";
        return string.Join(" ", Children(e).Select(TextOf).Where(s => s.Length > 0));
    }

    void Items(ItemsView list, IEnumerable source, int depth, bool quiet)
    {
        var items = source?.Cast<object>().ToList() ?? new();
        // Item views are kept per list and per item (by reference) across renders, so a view and
        // its state last until the item leaves the source. Unlike a CollectionView on a phone, a
        // view is made for every item at once, not only for the visible ones.
        if (!itemViews.TryGetValue(list, out var views)) itemViews[list] = views = new(ReferenceEqualityComparer.Instance);
        foreach (var gone in views.Keys.Where(k => !items.Contains(k)).ToList())
        {
            list.RemoveLogicalChild(views[gone]);
            views.Remove(gone);
        }
        if (items.Count == 0)
        {
            if (list.EmptyView is View empty) Walk(empty, depth, quiet);
            else if (list.EmptyView != null) Line(depth, list.EmptyView.ToString());
            return;
        }
        var selectable = list is SelectableItemsView s && s.SelectionMode != SelectionMode.None;
        var shown = list is CarouselView carousel ? carousel.Position : -1;
        foreach (var item in items)
        {
            if (!views.TryGetValue(item, out var view))
            {
                var template = list.ItemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(item, list) : list.ItemTemplate;
                view = template?.CreateContent() as Element ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                list.AddLogicalChild(view);
                views[item] = view;
            }
            if (selectable)
            {
                var chosen = list is SelectableItemsView sv && (sv.SelectedItem == item || sv.SelectedItems?.Contains(item) == true);
                Target(depth, new ListItem(list, item, view), (chosen ? "* " : "- ") + TextOf(view));
                Walk(view, depth + 1, true);
            }
            else
            {
                Line(depth, items.IndexOf(item) == shown ? "* (shown)" : "-");
                Walk(view, depth + 1, quiet);
            }
        }
    }

    /// <summary>The target numbered N, or the first whose text is (or else holds) the given text.</summary>
    public object Find(string what)
    {
        if (int.TryParse(what, out var n) && n >= 1 && n <= targets.Count) return targets[n - 1].Target;
        return targets.FirstOrDefault(t => Same(t.Text, what)).Target
            ?? targets.FirstOrDefault(t => t.Text.Contains(what, StringComparison.OrdinalIgnoreCase)).Target
            ?? throw new ArgumentException($"nothing on the screen is {what}");
    }

    static bool Same(string line, string what) =>
        line.Trim('<', '>', '*', '-', ' ').Equals(what, StringComparison.OrdinalIgnoreCase);

    public void Tap(string what)
    {
        switch (Find(what))
        {
            case VisualElement { IsEnabled: false } off:
                throw new InvalidOperationException($"{what} is disabled");
            case IButtonController b:
                b.SendPressed();
                b.SendReleased();
                b.SendClicked();
                break;
            case Switch sw: sw.IsToggled = !sw.IsToggled; break;
            case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
            case RadioButton rb: rb.IsChecked = true; break;
            case RefreshView rv: rv.IsRefreshing = true; break;
            case PhoneWebView.Link link: link.Follow(); break;
            case ToolbarItem ti: ((IMenuItemController)ti).Activate(); break;
            case ShellTab tab: ((IShellItemController)tab.Section.Parent).ProposeSection(tab.Section); break;
            case ListItem li when li.List is SelectableItemsView sv:
                if (sv.SelectionMode == SelectionMode.Multiple)
                {
                    if (!sv.SelectedItems.Remove(li.Item)) sv.SelectedItems.Add(li.Item);
                }
                else sv.SelectedItem = li.Item;
                break;
            case View v when Tappable(v):
                // Every tap recognizer of the view fires once, whatever its NumberOfTapsRequired.
                // A phone fires only those whose tap count matches the touch.
                foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>())
                    typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                        .Invoke(g, new object[] { v, null });
                break;
            case var other:
                throw new InvalidOperationException($"{what} ({other.GetType().Name}) cannot be tapped; use type or pick");
        }
    }

    /// <summary>Types into a field; a value ending in the two characters \n then presses the keyboard's return key.</summary>
    public void Type(string what, string value)
    {
        var enter = value.EndsWith("\\n");
        if (enter) value = value[..^2];
        switch (Find(what))
        {
            case InputView input when input.IsEnabled && !input.IsReadOnly:
                // The whole value replaces the text in one assignment, so TextChanged fires once
                // rather than once per keystroke as it does with a phone keyboard.
                input.Text = value;
                if (enter && input is SearchBar sb) ((ISearchBarController)sb).OnSearchButtonPressed();
                if (enter && input is Entry en) en.SendCompleted();
                break;
            case var other:
                throw new InvalidOperationException($"{what} ({other.GetType().Name}) takes no typing");
        }
    }

    public void Pick(string what, string value)
    {
        switch (Find(what))
        {
            case Picker p:
                var i = p.Items.ToList().FindIndex(x => x.Equals(value, StringComparison.OrdinalIgnoreCase));
                if (i < 0) i = p.Items.ToList().FindIndex(x => x.Contains(value, StringComparison.OrdinalIgnoreCase));
                // There is no picker dialog: a value is matched by exact text first, then by
                // containment, ignoring case, and the first match wins.
                p.SelectedIndex = i >= 0 ? i : throw new ArgumentException($"{value} is not one of {string.Join(" | ", p.Items)}");
                break;
            // Dates and times come as invariant-culture text rather than from the platform's date
            // and time dialogs; a value that does not parse throws FormatException.
            case DatePicker dp: dp.Date = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
            case TimePicker tp: tp.Time = TimeSpan.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
            case var other:
                throw new InvalidOperationException($"{what} ({other.GetType().Name}) is not a picker");
        }
    }
}
