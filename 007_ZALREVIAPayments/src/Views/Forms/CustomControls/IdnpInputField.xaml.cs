/*
 * A MAUI content view that takes a 13-character personal number, checks its control digit, and
 * shows the result through the frame border, an error label and a profile icon. On each keystroke
 * IdnpEntry_TextChanged validates the text once it is exactly 13 characters long, and otherwise
 * clears any error; it then reports validity through ListenerTextChangedIsValidated. FilledData
 * stores a valid entry in Idnp, and ProfileTapped later writes that stored value back into the
 * entry. GetProp combines the entry text with metadata from Prop, so Prop must be assigned before
 * it is called.
 */
using System.Windows.Input;
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Views.Forms.Interfaces;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Payments.Utils;

namespace ZALREVIA.Payments.Views.Forms.CustomControls;

public partial class IdnpInputField : ContentView, FormField
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title),
        typeof(string),
        typeof(IdnpInputField),
        null);
    
    public static readonly BindableProperty ShowAutofillProperty = BindableProperty.Create(nameof(ShowAutofill),
        typeof(bool),
        typeof(IdnpInputField),
        true);

    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value),
        typeof(string),
        typeof(IdnpInputField),
        null);

    public static readonly BindableProperty OnTextChangedProperty = BindableProperty.Create(nameof(OnTextChanged),
        typeof(ICommand),
        typeof(IdnpInputField),
        null);
    
    /// <summary>
    /// The default is a static initializer, so the theme is read once, when the type is first used.
    /// Later theme changes do not alter this default. validateValue rejects null colors.
    /// </summary>
    public static readonly BindableProperty FieldBackgroundColorProperty = BindableProperty.Create(nameof(FieldBackgroundColor),
        typeof(Color),
        typeof(IdnpInputField),
        (Application.Current.RequestedTheme == AppTheme.Light) ? Color.Parse("#EFEFEF") : Color.Parse("#5B5B5B"),
        BindingMode.OneWay,
        validateValue: (_, value) => value != null);

    public string? Idnp { get; set; }
    
    public ShortProp? Prop { get; set; }
    
    public string? Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
    
    public bool ShowAutofill
    {
        get => (bool)GetValue(ShowAutofillProperty);
        set => SetValue(ShowAutofillProperty, value);
    }

    public string? Value
    {
        get => (string)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public ICommand? OnTextChanged
    {
        get => (ICommand)GetValue(OnTextChangedProperty);
        set => SetValue(OnTextChangedProperty, value);
    }

    public Color FieldBackgroundColor {
        get => (Color)GetValue(FieldBackgroundColorProperty); 
        set => SetValue(FieldBackgroundColorProperty, value);
    }

    /// <summary>
    /// Invoked after every text change with the current validity, whether or not the text reached
    /// 13 characters.
    /// </summary>
    public Action<bool>? ListenerTextChangedIsValidated;

    public IdnpInputField()
    {
        InitializeComponent();
        // Binding to itself lets the XAML bind directly to Title, Value, ShowAutofill and the
        // other bindable properties declared here.
        BindingContext = this;
    }

    private void IdnpEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // At any other length the error is hidden, so no message appears while the user is still
        // typing.
        if (e.NewTextValue?.Length == 13)
        {
            ValidateIdnp();
        } else
        {
            DiscardError();
        }

        ListenerTextChangedIsValidated?.Invoke(isIdnpValid());
    }

    public void ProfileTapped(object sender, TappedEventArgs e)
    {
        // Autofill only works once Idnp holds something; FilledData sets it to a valid number
        // typed in the entry.
        if (Idnp != "" && Idnp != null)
        {
            bool isLight = Application.Current.RequestedTheme == AppTheme.Light;
            var source = new FileImageSource
            {
                File = isLight ? "ic_profile_color.png" : "ic_profile_color_dark.png",
            };
            
            Animations.FadeIn(ProfileIcon);
            ProfileIcon.Source = source;
            // Assigning Text raises IdnpEntry_TextChanged again, which re-runs validation on the
            // restored number.
            IdnpEntry.Text = Idnp;
        }
    }

    private void IdnpEntry_Completed(object sender, EventArgs e)
    {
        ValidateIdnp();
    }

    public Prop GetProp()
    {
        // Prop is dereferenced with no null check, so a missing Prop throws here.
        return new Prop
        {
            Type = Prop!.FieldType,
            Value = IdnpEntry.Text,
            Name = Prop.FieldName,
            DisplayName = Prop.DisplayName,
            Id = Prop.FieldId,
            PropId = Prop.PropId
        };
    }
    
    public void ValidateIdnp()
    {
        if (isIdnpValid())
        {
            FilledData();
        } else
        {
            ShowError();
        }
    }
    
    /// <summary>
    /// Only the success state is applied. On failure, any error already visible stays as it is.
    /// </summary>
    public void ValidateIdnpWithoutError()
    {
        if (isIdnpValid())
        {
            FilledData();
        }
    }
    
    /// <summary>
    /// Weights 7, 3, 1 repeat over the first 12 digits, and the sum modulo 10 must equal the 13th
    /// digit. Example: "0100000000003" has a 1 at index 1 with weight 3, so the sum is 3 and the
    /// check digit 3 matches.
    /// </summary>
    public bool isIdnpValid()
    {
        string input = IdnpEntry.Text;
        
        if (string.IsNullOrWhiteSpace(input) || input.Length != 13)
        {
            return false;
        }
        
        int sum = 0;
        for (int i = 0; i < 12; i++)
        {
            if (input[i] < '0' || input[i] > '9')
                return false; // Caracter invalid
            
            int digit = input[i] - '0';
            int weight = (i % 3 == 0) ? 7 : (i % 3 == 1) ? 3 : 1;
            sum += digit * weight;
        }
        
        if (input[12] < '0' || input[12] > '9')
        {
            return false;
        }
        
        int controlDigit = input[12] - '0';
        int computedControl = sum % 10;

        return computedControl == controlDigit;
    }
    
    /// <summary>
    /// ValidateIdnp updates the UI, then validity is computed again to produce the return value.
    /// </summary>
    bool FormField.ValidateField()
    {
        ValidateIdnp();
        return isIdnpValid();
    }
    
    bool FormField.ValidateWithoutErrorField()
    {
        // Checks validity without touching the border, label or icon.
        return isIdnpValid();
    }
    
    public void ShowError(string? message = null)
    {
        // If no "Red" resource exists, the border and message stay unchanged, but the icon is
        // still reset below.
        if (Application.Current.Resources.TryGetValue("Red", out var defaultColor))
        {
            var color = (Color)defaultColor;
            IdnpFrame.BorderColor = color;
            // With no message given, the text is chosen by the IsIdnp extension on the bound
            // Value, not on the entry text.
            Error.Text = string.IsNullOrEmpty(message) ? (Value!.IsIdnp() ? Translations.IdnpNotValid : Translations.IdnoNotValid) : message;
            Error.IsVisible = true;
        }
        
        var source = new FileImageSource
        {
            File = "ic_profile.png",
        };
            
        Animations.FadeIn(ProfileIcon);
        ProfileIcon.Source = source;
    }

    private void FilledData()
    {
        // This is the only place Idnp is assigned, so ProfileTapped restores the last number that
        // passed validation.
        Idnp = IdnpEntry.Text;
        if (Application.Current.Resources.TryGetValue("Transparent", out var defaultColor))
        {
            var color = (Color)defaultColor;
            IdnpFrame.BorderColor = color;
            Error.IsVisible = false;
        }
        
        bool isLight = Application.Current.RequestedTheme == AppTheme.Light;

        var source = new FileImageSource
        {
            File = isLight ? "ic_profile_color.png" : "ic_profile_color_dark.png"
        };

        Animations.FadeIn(ProfileIcon);
        ProfileIcon.Source = source;
    }
    
    private void DiscardError()
    {
        // If the "Transparent" resource is missing, the error label stays visible, but the icon is
        // still reset.
        if (Application.Current.Resources.TryGetValue("Transparent", out var defaultColor))
        {
            var color = (Color)defaultColor;
            IdnpFrame.BorderColor = color;
            Error.IsVisible = false;
        }
        
        // Resetting to the plain icon undoes the colored icon that FilledData or ProfileTapped may
        // have set.
        var source = new FileImageSource
        {
            File = "ic_profile.png",
        };
            
        Animations.FadeIn(ProfileIcon);
        ProfileIcon.Source = source;
    }
}
