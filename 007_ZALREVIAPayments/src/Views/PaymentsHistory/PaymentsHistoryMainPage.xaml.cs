/*
 * Code-behind for a payments history page with a payout tab, a payin tab and a panel for custom
 * date filters. It keeps the selected tab in the view model and shows or hides the payout list,
 * the payin list and the filter panel to match. The constructor gives the view model two
 * callbacks, so the view model can call back into this page when a date filter is chosen or a
 * filter is applied. Dates picked in the panel are written into the view model's filter, and each
 * picker limits the other so the range stays in order. Scrolling to the end of either list asks
 * the view model for the next page.
 */
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.ViewModels.PaymentsHistory;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Payments.Views.PaymentsHistory;

public partial class PaymentsHistoryMainPage
{
    private PaymentsHistoryMainViewModel _viewModel;

    public PaymentsHistoryMainPage(PaymentsHistoryMainViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;

        // The page opens on the payout tab, in the same state that PayoutBorder_Tapped sets.
        _viewModel.typeSelected = PaymentHistoryTabType.Payout;
        VisualStateManager.GoToState(PayinBorder, "Unselected");
        VisualStateManager.GoToState(PayoutBorder, "Selected");
        PayoutContent.IsVisible = true;
        PayinContent.IsVisible = false;
        OtherFilters.IsVisible = false;


        // After this point, the view model drives which section is visible.
        viewModel.OnFilterApplied = OnFilterApplied;
        viewModel.OnDateFilterClicked = OnDateFilterClicked;
        // This is the earliest start date the picker allows; the end picker's minimum is set later
        // from the chosen start date.
        FromDatePicker.MinimumDate = new DateTime(2010, 1, 1);
        // Both lists show their rows with the template built in code.
        PayoutCollectionView.ItemTemplate = new DataTemplate(LoadDataTemplate);
        PayinCollectionView.ItemTemplate = new DataTemplate(LoadDataTemplate);
    }

    private void PayoutBorder_Tapped(object sender, TappedEventArgs e)
    {
        VisualStateManager.GoToState(PayinBorder, "Unselected");
        VisualStateManager.GoToState(PayoutBorder, "Selected");
        _viewModel.typeSelected = PaymentHistoryTabType.Payout;
        PayoutContent.IsVisible = true;
        PayinContent.IsVisible = false;
        OtherFilters.IsVisible = false;
    }

    private void PayinBorder_Tapped(object sender, TappedEventArgs e)
    {
        _viewModel.typeSelected = PaymentHistoryTabType.Payin;
        VisualStateManager.GoToState(PayinBorder, "Selected");
        VisualStateManager.GoToState(PayoutBorder, "Unselected");
        PayoutContent.IsVisible = false;
        PayinContent.IsVisible = true;
        OtherFilters.IsVisible = false;
    }

    /// <summary>
    /// A null type clears both date texts. FirstFilter and SecondFilter copy the view model's From
    /// and To into the texts as dd.MM.yyyy, and ThirdFilter leaves the texts unchanged. Custom
    /// hides both lists and shows the filter panel.
    /// </summary>
    private void OnDateFilterClicked(DateFilterType? type)
    {
        if (type.HasValue)
        {
            switch (type.Value)
            {
                case DateFilterType.FirstFilter:
                    FromDateSelector.Typed = _viewModel.Filter.From?.ToString("dd.MM.yyyy");
                    ToDateSelector.Typed = _viewModel.Filter.To?.ToString("dd.MM.yyyy");
                    break;
                case DateFilterType.SecondFilter:
                    FromDateSelector.Typed = _viewModel.Filter.From?.ToString("dd.MM.yyyy");
                    ToDateSelector.Typed = _viewModel.Filter.To?.ToString("dd.MM.yyyy");
                    break;
                case DateFilterType.ThirdFilter:
                    break;
                case DateFilterType.Custom:
                    PayoutContent.IsVisible = false;
                    PayinContent.IsVisible = false;
                    OtherFilters.IsVisible = true;
                    break;
            }
        }
        else
        {
            FromDateSelector.Typed = "";
            ToDateSelector.Typed = "";
        }
    }

    /// <summary>
    /// Both lists are scrolled back to index 0, so new results show from their first row.
    /// </summary>
    private void OnFilterApplied(PaymentHistoryTabType type)
    {
        OtherFilters.IsVisible = false;
        PayoutContent.IsVisible = type == PaymentHistoryTabType.Payout;
        PayinContent.IsVisible = type == PaymentHistoryTabType.Payin;
        PayinCollectionView.ScrollTo(0, -1, ScrollToPosition.Start, true);
        PayoutCollectionView.ScrollTo(0, -1, ScrollToPosition.Start, true);
    }

    /// <summary>
    /// Raising the end picker's minimum keeps the end date on or after the start date, and
    /// ToDateSelected does the reverse with the start picker's maximum. UpdateApplyClickable runs
    /// again after each change.
    /// </summary>
    private void FromDateSelected(object sender, DateChangedEventArgs e)
    {
        FromDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
        _viewModel.Filter.From = e.NewDate;
        _viewModel.UpdateApplyClickable();
        ToDatePicker.MinimumDate = e.NewDate;
    }

    private void ToDateSelected(object sender, DateChangedEventArgs e)
    {
        ToDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
        _viewModel.Filter.To = e.NewDate;
        _viewModel.UpdateApplyClickable();
        FromDatePicker.MaximumDate = e.NewDate;
    }

    /// <summary>
    /// Hides any open keyboard when the user leaves the page.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        KeyboardHelper.HideKeyboard();
    }

    private void PayinCollectionView_OnScrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        // With 20 payin items, the next page is fetched once item 19 is visible. With an empty
        // list, Count - 1 is -1, so any scroll fetches.
        if (e.LastVisibleItemIndex >= _viewModel.PayinItems.Count - 1)
        {
            _viewModel.FetchNextPayinPage();
        }
    }

    private void PayoutCollectionView_OnScrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        if (e.LastVisibleItemIndex >= _viewModel.PayoutItems.Count - 1)
        {
            _viewModel.FetchNextPayoutPage();
        }
    }
}
