/*
 * A search box control that exposes a placeholder and a command as bindable properties. Every text
 * change in the inner entry executes the command with the new text, so the search runs as the user
 * types, with no delay or batching.
 */
using System.Windows.Input;

namespace ZALREVIA.Payments.Components;

/// <summary>
/// A search field: each change of the text runs OnSearchTextChanged with the new text.
/// </summary>
public partial class AppSearchView : ContentView
{
    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(AppSearchView), string.Empty);

    public static readonly BindableProperty OnSearchTextChangedProperty =
        BindableProperty.Create(nameof(OnSearchTextChanged), typeof(ICommand), typeof(AppSearchView));

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    public ICommand OnSearchTextChanged
    {
        get => (ICommand)GetValue(OnSearchTextChangedProperty);
        set => SetValue(OnSearchTextChangedProperty, value);
    }

    public AppSearchView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Gives the entry keyboard focus.
    /// </summary>
    public void DoFocus() => SearchEntry.Focus();

    /// <summary>
    /// Nothing runs when no command is bound, and CanExecute is not consulted.
    /// </summary>
    void SearchEntry_TextChanged(object sender, TextChangedEventArgs e) => OnSearchTextChanged?.Execute(e.NewTextValue);
}
