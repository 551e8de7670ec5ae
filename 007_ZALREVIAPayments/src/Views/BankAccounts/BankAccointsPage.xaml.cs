using CommunityToolkit.Mvvm.Messaging;
using ZALREVIA.Payments.Messages.BankAccointsPageMessages;
using ZALREVIA.Payments.ViewModels.BankAccounts;
using ZALREVIA.Shared.Components.BottomSheets;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class BankAccountsPage : ContentPage
{
    public BankAccountsPage(BankAccountsViewModel bankAccountsPageVm)
    {
        InitializeComponent();
        BindingContext = bankAccountsPageVm;
        // The bottom sheet starts with AccountTypeComponent removed, so it holds no content until
        // something adds it.
        AccountTypeBottomSheet.RemoveContent(AccountTypeComponent);

        // The view model opens the account-type sheet (with its content put back), closes it, and
        // shows a pending result for a while.
        bankAccountsPageVm.OpenBottomSheet = () =>
        {
            AccountTypeBottomSheet.BottomSheetContent.Add(AccountTypeComponent);
            AccountTypeBottomSheet.OpenBottomSheet();
        };
        bankAccountsPageVm.CloseBottomSheet = () =>
        {
            AccountTypeBottomSheet.CloseBottomSheet();
            RemoveContentFromBottomSheetCommand();
        };
        bankAccountsPageVm.ShowToast = async () =>
        {
            Toast.IsVisible = true;
            await Task.Delay(3000);
            Toast.IsVisible = false;
        };
    }

    /// <summary>
    /// The list is loaded again each time the page shows, with the result of an add, edit or removal.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        ((BankAccountsViewModel)BindingContext).Reset();
    }

    private async void ItemsView_OnScrolled(object? sender, ItemsViewScrolledEventArgs e)
    {
        // DidScroll is true only while the first visible card is past index 0, so scrolling back
        // to the top sends false again.
        WeakReferenceMessenger.Default.Send(new OnPageScrolledMessage { DidScroll = e.FirstVisibleItemIndex > 0 });
    }

    private void RemoveContentFromBottomSheetCommand()
    {
        AccountTypeBottomSheet?.RemoveContent(AccountTypeComponent);
    }
}
