/*
 * Wraps an entry named CustomEntry and a clear button in a reusable view whose behaviour is set
 * through bindable properties. Text edits go from the entry's TextChanged handler into the
 * OnTextChanged command, with spaces optionally stripped first, and that handler also decides
 * whether the clear button shows. Pressing the clear button empties the entry and sends an empty
 * string to the same command. Completion and focus changes are forwarded to their own commands,
 * each of which may be left unset.
 */
using System.Windows.Input;

namespace ZALREVIA.Payments.Components;

public partial class GreenEntry : ContentView
{
    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(
            propertyName: nameof(Placeholder),
            returnType: typeof(string),
            declaringType: typeof(GreenEntry),
            defaultBindingMode: BindingMode.OneWay,
            defaultValue: string.Empty);

    /// <summary>
    /// When true, spaces that are typed or pasted are removed before the text reaches
    /// OnTextChanged.
    /// </summary>
    public static readonly BindableProperty RemoveSpacingProperty =
        BindableProperty.Create(
            propertyName: nameof(RemoveSpacing),
            returnType: typeof(bool),
            declaringType: typeof(GreenEntry),
            defaultBindingMode: BindingMode.OneWay,
            defaultValue: false);

    /// <summary>
    /// Receives the current text as its parameter, and the clear button's visibility is only
    /// updated while this command is set.
    /// </summary>
    public static readonly BindableProperty OnTextChangedProperty =
        BindableProperty.Create(
            propertyName: nameof(OnTextChanged),
            returnType: typeof(ICommand),
            declaringType: typeof(GreenEntry),
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Invoked with the entry's current text when the entry raises Completed, such as when the user
    /// presses return.
    /// </summary>
    public static readonly BindableProperty OnTextCompletedProperty =
        BindableProperty.Create(
            propertyName: nameof(OnTextCompleted),
            returnType: typeof(ICommand),
            declaringType: typeof(GreenEntry),
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Receives e.IsFocused, which is true because it is raised on gaining focus.
    /// </summary>
    public static readonly BindableProperty OnEntryFocusedProperty =
        BindableProperty.Create(
            propertyName: nameof(OnEntryFocused),
            returnType: typeof(ICommand),
            declaringType: typeof(GreenEntry),
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Receives e.IsFocused, which is false here because it is raised on losing focus.
    /// </summary>
    public static readonly BindableProperty OnEntryUnfocusedProperty =
        BindableProperty.Create(
            propertyName: nameof(OnEntryUnfocused),
            returnType: typeof(ICommand),
            declaringType: typeof(GreenEntry),
            defaultBindingMode: BindingMode.OneWay);

    public string Placeholder
    {
        get { return (string)GetValue(PlaceholderProperty); }
        set { SetValue(PlaceholderProperty, value); }
    }

    public bool RemoveSpacing
    {
        get { return (bool)GetValue(RemoveSpacingProperty); }
        set { SetValue(RemoveSpacingProperty, value); }
    }

    public ICommand OnTextChanged
    {
        get { return (ICommand)GetValue(OnTextChangedProperty); }
        set { SetValue(OnTextChangedProperty, value); }
    }

    public ICommand OnTextCompleted
    {
        get { return (ICommand)GetValue(OnTextCompletedProperty); }
        set { SetValue(OnTextCompletedProperty, value); }
    }

    public ICommand OnEntryFocused
    {
        get { return (ICommand)GetValue(OnEntryFocusedProperty); }
        set { SetValue(OnEntryFocusedProperty, value); }
    }

    public ICommand OnEntryUnfocused
    {
        get { return (ICommand)GetValue(OnEntryUnfocusedProperty); }
        set { SetValue(OnEntryUnfocusedProperty, value); }
    }

    public GreenEntry()
    {
        InitializeComponent();
        // Puts the entry into the "CustomNormal" visual state at construction, so it starts in
        // that state before any focus change.
        VisualStateManager.GoToState(CustomEntry, "CustomNormal");
    }

    /// <summary>
    /// If the entry was not already empty, clearing it also raises TextChanged, and the command is
    /// then invoked directly with an empty string as well.
    /// </summary>
    private void ClearButton_Clicked(object sender, EventArgs e)
    {
        CustomEntry.Text = string.Empty;
        ApplySearchResult(string.Empty);
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Assigning the stripped text raises TextChanged again. The nested pass finds no spaces
        // and handles the stripped text, so the recursion stops after one extra round. For example,
        // "12 34" becomes "1234".
        if (RemoveSpacing && e.NewTextValue.Contains(' '))
        {
            CustomEntry.Text = e.NewTextValue.Replace(" ", "");
            return;
        }

        if (OnTextChanged is not null)
        {
            // This is recomputed on every change, so an empty text hides the button and "a" shows
            // it.
            ClearButton.IsVisible = !string.IsNullOrEmpty(e.NewTextValue);
            OnTextChanged.Execute(e.NewTextValue);
        }
    }

    private void Entry_Completed(object sender, EventArgs e)
    {
        if (OnTextCompleted is not null)
        {
            OnTextCompleted.Execute(CustomEntry.Text);
        }
    }

    /// <summary>
    /// Expects OnTextChanged to be set, since it calls the command without checking for null.
    /// </summary>
    private void ApplySearchResult(string text = "")
    {
        OnTextChanged.Execute(text);
    }

    private void CustomEntry_OnFocused(object sender, FocusEventArgs e)
    {
        OnEntryFocused?.Execute(e.IsFocused);
    }

    private void CustomEntry_OnUnfocused(object sender, FocusEventArgs e)
    {
        OnEntryUnfocused?.Execute(e.IsFocused);
    }
}
