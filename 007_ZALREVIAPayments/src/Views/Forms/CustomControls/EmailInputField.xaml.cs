/*
 * An email input control for a dynamic form that exposes the entry's text and checks it against an
 * address pattern. When the entry is completed or the form validates it, a failing value gets the
 * "Red" resource as the frame border and a visible error label. A passing value gets "Transparent"
 * and a hidden label. ValidateWithoutErrorField checks the value without touching the visuals.
 */
using LocalizationResourceManager.Maui;
using System.Text.RegularExpressions;
using ZALREVIA.Payments.Views.Forms.Interfaces;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models;

namespace ZALREVIA.Payments.Views.Forms.CustomControls;

public partial class EmailInputField : ContentView, FormField
{
    public string EmailAddress { get; set; }
    public ShortProp Prop { get; set; }
    /// <summary>
    /// Reads and writes the entry directly, so the control keeps no separate copy of the text.
    /// </summary>
    public string Value { get => EmailEntry.Text; set => EmailEntry.Text = value; }

    public EmailInputField()
    {
        this.InitializeComponent();
    }

    public bool ValidateEmail()
    {
        if (IsValidEmail(EmailEntry.Text))
            return true;
        else
            return false;

    }

    private bool IsValidEmail(string email)
    {
        string emailPattern = @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$";
        // Null or empty text returns false before the regex runs.
        return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, emailPattern);
    }

    void EmailCompleted(object sender, EventArgs e)
    {
        string email = ((Entry)sender).Text;

        if (!IsValidEmail(email))
        {
            // If the named color resource is missing, neither the border nor the error label
            // changes.
            if (Application.Current!.Resources.TryGetValue("Red", out var errorColor))
            {
                Color color = ((Color)errorColor);

                EmailFrame.BorderColor = color;

                Error.IsVisible = true;
            }
        }
        else
        {
            if (Application.Current!.Resources.TryGetValue("Transparent", out var errorColor))
            {
                Color color = ((Color)errorColor);

                EmailFrame.BorderColor = color;

                Error.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// Builds a new Prop from the current text plus metadata read from Prop.
    /// </summary>
    public ZALREVIA.Payments.Models.Forms.Prop GetProp()
    {
        Prop prop = new Prop()
        {
            Type = Prop.FieldType,
            Value = EmailEntry.Text,
            Name = Prop.FieldName,
            DisplayName = Prop.DisplayName,
            Id = Prop.FieldId,
            PropId = Prop.PropId
        };

        return prop;

    }

    bool FormField.ValidateField()
    {
        if (!IsValidEmail(EmailEntry.Text))
        {
            if (Application.Current!.Resources.TryGetValue("Red", out var errorColor))
            {
                Color color = ((Color)errorColor);

                EmailFrame.BorderColor = color;

                Error.IsVisible = true;
            }
        }
        else
        {
            if (Application.Current!.Resources.TryGetValue("Transparent", out var errorColor))
            {
                Color color = ((Color)errorColor);

                EmailFrame.BorderColor = color;

                Error.IsVisible = false;
            }
        }

        // The return value is computed separately from the visual update, so it holds even when no
        // resource was found.
        return IsValidEmail(EmailEntry.Text);
    }

    bool FormField.ValidateWithoutErrorField()
    {
        return IsValidEmail(EmailEntry.Text);
    }
}
