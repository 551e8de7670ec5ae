using System.Linq;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Views;
using LocalizationResourceManager.Maui;
using ZALREVIA.MPower.Common;
using ZALREVIA.MPower.ViewModels;
#if ANDROID
using Microsoft.Maui.ApplicationModel;
#endif

namespace ZALREVIA.MPower.Views;

public partial class EPowerMainPage : ContentPage
{
    private readonly EPowerMainViewModel _viewModel;

    public EPowerMainPage(EPowerMainViewModel viewModel)
    {
        InitializeComponent();
        PowersList.ItemTemplate = CreateAuthorizationItemTemplate();
        BindingContext = viewModel;
        _viewModel = viewModel;
        _viewModel.SelectFilter = SelectFilter;
        _viewModel.ClearSearch = ClearSearch;
        _viewModel.ClearVerifyEntry = ClearVerify;
        _viewModel.OpenAuthBottomSheetAction = OpenAuthenticateSheet;
        _viewModel.CloseAuthBottomSheetAction = CloseAuthenticateSheet;
        
        AllFilter.FilterKeyword = Enums.PowerStatus.All;
        ValidFilter.FilterKeyword = Enums.PowerStatus.Valid;
        InvalidFilter.FilterKeyword = Enums.PowerStatus.Invalid;
        SketchFilter.FilterKeyword = Enums.PowerStatus.Draft;
        OnHoldFilter.FilterKeyword = Enums.PowerStatus.OnHold;
        
        AuthBottomSheet.Dismissed = () =>
        {
            _viewModel.Close();
        };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        SelectFilter(Enums.PowerStatus.All);
        if (DataStorageSingleton.Instance.Get("ShowVerify") is not null)
            OpenVerifyBottomSheet();
        else
            VerifyBottomSheet.CloseBottomSheet();
        _viewModel.OnAppearing();
    }

    private async Task OpenAuthenticateSheet()
    {
        await AuthBottomSheet.OpenBottomSheet();
    }

    private async Task CloseAuthenticateSheet()
    {
        await AuthBottomSheet.CloseBottomSheet();
    }
    
    private async void Verify_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(VerifyButton);
        await VerifyBottomSheet.OpenBottomSheet();
    }

    private void Back_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(BackButton);
    }

    private void AddEmpowerment_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(AddButton);
    }

    private void SelectFilter(Enums.PowerStatus filterKey)
    {
        foreach (FilterItem filter in FiltersStack)
        {
            if ((Enums.PowerStatus) filter.FilterKeyword != filterKey)
                filter.UnselectFilter();
            
            if (filterKey == Enums.PowerStatus.All && (Enums.PowerStatus) filter.FilterKeyword ==
                Enums.PowerStatus.All)
                filter.SelectFilter();
        }
    }

    private void VerifyClosed_OnTapped(object sender, TappedEventArgs e)
    {
        if (_viewModel.IsBusy) return;
        VerifyBottomSheet.CloseBottomSheet();
        _viewModel.ShowVerifyPopup = true;
        _viewModel.ShowNoVerifyResults = false;
    }

    private void QrScanner_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(QrIcon);
    }
    
    private void Verify_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        string oldValue = e.OldTextValue;
        string newValue = e.NewTextValue;

        _viewModel.VerifyTextChanged(e.NewTextValue);
        if (oldValue != null && newValue.Length < oldValue.Length)
        {
            return; // On delete, keep text unchanged
        }

        string formatted = newValue;

        // Add space after every 4th character
        switch (newValue.Length)
        {
            case 4:
            case 9:
            case 14:
                formatted += " ";
                break;

            case 16:
            {
                if (!newValue.Contains(" "))
                {
                    formatted = string.Join(" ", Enumerable.Range(0, newValue.Length / 4)
                        .Select(i => newValue.Substring(i * 4, 4)));
                }
                
                break;
            }
        }

        VerifyEntry.TextChanged -= Verify_OnTextChanged;
        VerifyEntry.Text = formatted;
        VerifyEntry.CursorPosition = formatted.Length;
        VerifyEntry.TextChanged += Verify_OnTextChanged;
    }    
    
    private void List_OnTapped(object sender, TappedEventArgs e)
    {
        Animations.FadeIn(ListIcon);
    }

    private void ClearSearch()
    {
        MySearchView.ClearFocus();
    }

    private void ClearVerify()
    {
        VerifyEntry.Text = "";
        VerifyEntry.Unfocus();
    }

    private async void OpenVerifyBottomSheet()
    {
        await VerifyBottomSheet.OpenBottomSheet();
    }
}
