/*
 * A modal form for entering an amount for one beneficiary, taken from the shared
 * DataStorageSingleton under "BeneficiaryInDialog" when the page is built. EnableSave re-checks
 * the entry text whenever it changes, is cleared or is preloaded, and turns the checkmark button
 * on or off. Confirming stores a new BeneficiaryAmount under "BeneficiaryToSave". A confirmed
 * delete stores the original under "BeneficiaryToDelete". Both then pop the modal, so the page
 * hands back its result only through those store keys.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Components;
using CommunityToolkit.Maui.Core.Extensions;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Models.Generic;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Payments.Utils;

namespace ZALREVIA.Payments.Views.Forms;

public partial class ServiceAmountInput
{
    /// <summary>
    /// Stays null when the store has no BeneficiaryAmount under the key; the checkmark and delete
    /// handlers then read it without a null check.
    /// </summary>
    private BeneficiaryAmount beneficiary;
    private readonly INavigationService _navigationService;
    public ServiceAmountInput(INavigationService navigationService)
    {
        InitializeComponent();
        _navigationService = navigationService;
        if (DataStorageSingleton.Instance.Get("BeneficiaryInDialog") != null)
        {
            beneficiary = DataStorageSingleton.Instance.Get("BeneficiaryInDialog") as BeneficiaryAmount;
        }

        if (beneficiary != null)
        {
            BeneficiaryName.Text = beneficiary.Beneficiary.Value;
            // A non-zero amount marks an existing entry, so the page shows that amount, the delete
            // button and the green frame; a zero amount leaves the form empty.
            if (!beneficiary.Amount.Equals(decimal.Zero))
            {
                TextEntry.Text = beneficiary.Amount.ToString();
                DeleteButton.IsVisible = true;
               
                EnableSave();
                if (Application.Current.Resources.TryGetValue("PayGreen", out var color))
                {
                    EntryFrame.BackgroundColor = (Color)color;
                }
            }
        }
        TextEntry.Focused += OnEntryFocused;
    }

    private void OnEntryFocused(object sender, FocusEventArgs e)
    {
        hello.IsVisible = true;
    }

    private void CheckmarkClicked(object sender, EventArgs e)
    { 
        if (!string.IsNullOrEmpty(TextEntry.Text) && CheckButton.IsEnabled)
        {
            Animations.FadeIn(CheckButton);
            HideKeyboard();
          
            // Commas become dots before parsing, so "12,5" is read as 12.5 here even though
            // EnableSave validated the raw text.
            var amount = ParsersUtils.ParseStringDecimal(TextEntry.Text.Replace(",", "."));
            // Only the beneficiary reference is copied; the stored dialog object itself is left
            // unchanged.
            BeneficiaryAmount b = new BeneficiaryAmount()
            {
                Beneficiary = beneficiary.Beneficiary,
                Amount = amount
            };
           
            DataStorageSingleton.Instance.Put("BeneficiaryToSave", b);
            Navigation.PopModalAsync();
        }
    }
    
    private void CloseTapped(object sender, EventArgs e)
    {
        HideKeyboard();
        Navigation.PopModalAsync();
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        EnableSave();
        Clear.IsVisible = TextEntry.Text != "" && TextEntry != null;
    }
    
    private void EnableSave()
    {
        var isLightTheme = Application.Current.RequestedTheme == Microsoft.Maui.ApplicationModel.AppTheme.Light;
        bool amountValidation;
        decimal result;
        // TryParse uses the current culture, so whether "12,5" passes depends on the device
        // settings.
        amountValidation = decimal.TryParse(TextEntry.Text, out result);

        // "0" and "-5" are refused before the numeric check. "0.00" gets past this test, parses to
        // 0 and is refused by the result > 0 branch.
        if (!string.IsNullOrEmpty(TextEntry.Text) && !string.Equals(TextEntry.Text, "0") && !TextEntry.Text.Contains("-")
             && amountValidation)
        {
            if (result > 0)
            {
                CheckButton.IsEnabled = true;
                if (Application.Current.Resources.TryGetValue(isLightTheme ? "HumanBlack" : "HumanWhite", out var color))
                {
                    CheckButton.BackgroundColor = (Color)color;
                }
            }
            else
            {
                CheckButton.IsEnabled = false;
                if (Application.Current.Resources.TryGetValue("LGray3", out var color))
                {
                    CheckButton.BackgroundColor = (Color)color;
                }
            }
        }
        else
        {
            CheckButton.IsEnabled = false;
            if (Application.Current.Resources.TryGetValue("LGray3", out var color))
            {
                CheckButton.BackgroundColor = (Color)color;
            }
        }

    }

    private void Entry_Focused(object sender, FocusEventArgs e)
    {
        if (Application.Current.Resources.TryGetValue("PayGreen", out var color))
        {
            EntryFrame.BackgroundColor = (Color)color;
        }
    }
    /// <summary>
    /// An empty entry on losing focus resets the frame to LGray0 and enables the checkmark button.
    /// CheckmarkClicked still ignores empty text.
    /// </summary>
    private void TextEntry_Unfocused(object sender, FocusEventArgs e)
    {
        if (TextEntry.Text is null || TextEntry.Text == "")
        {
            CheckButton.IsEnabled = true; 
           
            if (Application.Current.Resources.TryGetValue("LGray0", out var color))
            {
                EntryFrame.BackgroundColor = (Color)color;
            }
        }
    }
    
    private async void DeleteClicked(object sender, TappedEventArgs e)
    {
        var popupTitle = Translations.DeleteServiceTitle;
        var popupConfirmButton = Translations.Delete;
        var popupCancelButton = Translations.Cancel;
        
        // Only a true result from the popup, taken here as the confirm choice, writes the delete
        // key and closes the page; otherwise the form stays open unchanged.
        if (await _navigationService.OpenSimpleConfirmationPopupAsync(popupTitle, popupConfirmButton, popupCancelButton, isRed: true, "", true))
        { 
            DataStorageSingleton.Instance.Put("BeneficiaryToDelete", beneficiary);
            await Navigation.PopModalAsync();    
        }
    }

    /// <summary>
    /// Clearing the text goes through EnableSave as well, so the checkmark button greys out
    /// straight away.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        TextEntry.Text = "";
        EnableSave();
    }

    /// <summary>
    /// Disabling and re-enabling the entry takes focus from it, which closes the soft keyboard and
    /// leaves the entry usable.
    /// </summary>
    void HideKeyboard()
    {
        TextEntry.IsEnabled = false;
        TextEntry.IsEnabled = true;
    }
}
