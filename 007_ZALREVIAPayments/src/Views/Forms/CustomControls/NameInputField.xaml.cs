/*
 * Provides a name entry for forms that checks its text against a letter pattern and shows the
 * result through the frame border, an error label and the profile icon. ValidateText is the only
 * check. IsNameValid shows the error on failure, IsNameValidWithoutError updates only the valid
 * look, and every text change passes the check result to ListenerTextChangedIsValidated. The
 * control is its own binding context, so its XAML binds to Value, Title and FieldBackgroundColor.
 * GetProp reads from Prop, so Prop must be set before it is called.
 */
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Utils;
using System.Text.RegularExpressions;

namespace ZALREVIA.Payments.Views.Forms.CustomControls;

public partial class NameInputField : ContentView, Interfaces.FormField
{
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(
            propertyName: "Value",
            returnType: typeof(string),
            declaringType: typeof(NameInputField),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            propertyName: "Title",
            returnType: typeof(string),
            declaringType: typeof(NameInputField),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);


    /// <summary>
    /// The default is chosen from the theme once, when the type is first used, so
    /// Application.Current must already exist then; validateValue rejects null colors.
    /// </summary>
    public static readonly BindableProperty FieldBackgroundColorProperty =
        BindableProperty.Create(
            propertyName: "FieldBackgroundColor",
            returnType: typeof(Color),
            declaringType: typeof(NameInputField),
            defaultValue: Application.Current.RequestedTheme == AppTheme.Light
                ? Color.Parse("#EFEFEF")
                : Color.Parse("#5B5B5B"),
            defaultBindingMode: BindingMode.TwoWay,
            validateValue: (bindable, value) =>
            {
                return value != null;
            }
            );

    /// <summary>
    /// Receives the ValidateText result on each text change, so subscribers see validity per
    /// keystroke.
    /// </summary>
    public Action<bool>? ListenerTextChangedIsValidated;

    public string? Name { get; set; }

    public ShortProp? Prop { get; set; }

    public string Value
    {
        get => (string)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public Color FieldBackgroundColor
    {
        get => (Color)GetValue(FieldBackgroundColorProperty);
        set => SetValue(FieldBackgroundColorProperty, value);
    }

    public NameInputField()
    {
        InitializeComponent();
        BindingContext = this;
    }

    /// <summary>
    /// The entry is filled only when Name is non-empty; otherwise the tap changes nothing.
    /// </summary>
    public void NameIconClicked(object sender, TappedEventArgs args)
    {
        var isLight = Application.Current!.RequestedTheme == AppTheme.Light;

        if (Name != "" && Name != null)
        {
            var resource = new FileImageSource()
            {
                File = isLight ? "ic_profile_color.png" : "ic_profile_color_dark.png"
            };
            Animations.FadeIn(IcName, 200);
            IcName.Source = resource;
            NameEntry.Text = Name;
        }
    }

    public bool IsNameValid()
    {
        // The red border and error label depend on a "Red" app resource being found, but the icon
        // resets to the plain one in either case.
        if (!ValidateText())
        {
            if (Application.Current!.Resources.TryGetValue("Red", out var borderColor))
            {
                var colorRed = (Color)borderColor;
                NameFrame.BorderColor = colorRed;
                Error.IsVisible = true;
            }

            var resource0 = new FileImageSource()
            {
                File = "ic_profile.png"
            };

            IcName.Source = resource0;

            return false;
        }

        if (Application.Current!.Resources.TryGetValue("Transparent", out var resource))
        {
            var transparent = (Color)resource;
            NameFrame.BorderColor = transparent;
            Error.IsVisible = false;
        }

        var isLight = Application.Current!.RequestedTheme == AppTheme.Light;

        var resource2 = new FileImageSource()
        {
            File = isLight ? "ic_profile_color.png" : "ic_profile_color_dark.png"
        };

        IcName.Source = resource2;

        return true;
    }

    /// <summary>
    /// On failure nothing changes, so an error already shown stays until the text passes.
    /// </summary>
    public void IsNameValidWithoutError()
    {
        if (ValidateText())
        {
            if (Application.Current!.Resources.TryGetValue("Transparent", out var resource))
            {
                var transparent = (Color)resource;
                NameFrame.BorderColor = transparent;
                Error.IsVisible = false;
            }

            var isLight = Application.Current!.RequestedTheme == AppTheme.Light;

            var resource2 = new FileImageSource()
            {
                File = isLight ? "ic_profile_color.png" : "ic_profile_color_dark.png"
            };

            IcName.Source = resource2;
        }
    }

    private void NameEntry_Completed(object? sender, EventArgs e)
    {
        IsNameValid();
    }

    /// <summary>
    /// Prop! throws if Prop is null; the value comes from NameEntry.Text rather than the bound
    /// Value property.
    /// </summary>
    public Prop GetProp()
    {
        var prop = new Prop
        {
            Type = Prop!.FieldType,
            Value = NameEntry.Text,
            Name = Prop.FieldName,
            DisplayName = Prop.DisplayName,
            Id = Prop.FieldId,
            PropId = Prop.PropId
        };
        return prop;
    }

    bool Interfaces.FormField.ValidateField()
    {
        return IsNameValid();
    }

    /// <summary>
    /// Checks without touching the border, label or icon.
    /// </summary>
    bool Interfaces.FormField.ValidateWithoutErrorField()
    {
        return ValidateText();
    }

    private bool ValidateText()
    {
        // Needs one or more runs of at least two allowed characters, each run followed by at most
        // one whitespace: "Ana Maria" and "Ana " pass, "A B" fails because "A" is one character,
        // and "Ana  Maria" fails at the second space.
        var regex = new Regex(@"^([0-9a-zA-ZăîâșşțţĂÎÂȘŞȚŢ\-\'\(\)]{2,}\s?){1,}$");

        if (NameEntry.Text is not null and not "")
        {
            // Whitespace-only text is rejected here before the regex runs.
            if (NameEntry.Text.Trim().Length == 0)
            {
                return false;
            }

            return regex.Match(NameEntry.Text).Success;
        }

        return false;
    }

    private void NameEntry_OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        ListenerTextChangedIsValidated?.Invoke(ValidateText());
    }
}
