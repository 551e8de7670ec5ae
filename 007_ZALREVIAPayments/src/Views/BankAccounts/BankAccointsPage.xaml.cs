using CommunityToolkit.Mvvm.Messaging;
using ZALREVIA.Payments.Messages.BankAccointsPageMessages;
using ZALREVIA.Payments.ViewModels.BankAccounts;
using ZALREVIA.Shared.Components.BottomSheets;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class BankAccountsPage : ContentPage
{
    public BankAccountsPage(BankAccountsPageVM bankAccountsPageVm)
    {
        InitializeComponent();
        BindingContext = bankAccountsPageVm;
        // The bottom sheet starts with AccountTypeComponent removed, so it holds no content until
        // something adds it.
        AccountTypeBottomSheet.RemoveContent(AccountTypeComponent);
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
