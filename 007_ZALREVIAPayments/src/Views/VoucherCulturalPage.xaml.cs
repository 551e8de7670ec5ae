/*
 * Shows a cultural voucher's status once the view model reports a fetched voucher, by way of the
 * UpdatePage callback set in the constructor. UpdatePage works out Active or Expired from the
 * voucher date plus one year, toggles the views, then fills in text and colors. The status field
 * lasts between calls. OnAppearing and OnDisappearing set and then restore the shared tab bar
 * color.
 */
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.ViewModels;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;

namespace ZALREVIA.Payments.Views;

public partial class VoucherCulturalPage : ContentPage
{
    /// <summary>
    /// Keeps its last value when a fetch brings no usable date, or the enum default on the first
    /// call.
    /// </summary>
    VoucherStatus status;
    private VoucherCulturalViewModel _viewModel;

    public VoucherCulturalPage(VoucherCulturalViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
        // Runs on each fetch, so the view model needs no reference back to the page.
        viewModel.OnVoucherFetched = UpdatePage;
    }

    public void UpdatePage(VoucherValueModel voucherValueModel)
    {
        MainScrollView.IsVisible = true;
        BottomContent.IsVisible = true;

        // A null model or a date that fails to parse leaves status unchanged, so the page shows
        // whichever state it had before.
        if (voucherValueModel != null && DateTime.TryParse(voucherValueModel.Date, out var date))
        {
            var currentDate = DateTime.Now;
            // The voucher stays valid for one year from its date; an expiry equal to the current
            // moment still counts as Active.
            date = date.AddYears(1);

            if (date >= currentDate)
            {
                status = VoucherStatus.Active;
            }
            else if (date < currentDate)
            {
                status = VoucherStatus.Expired;
            }
        }

        LinkLabel.IsVisible = status == VoucherStatus.Unavailable;
        StatusFrame.IsVisible = status != VoucherStatus.Unavailable;
        LinkButton.IsVisible = status != VoucherStatus.Unavailable;
        Description.IsVisible = status == VoucherStatus.Unavailable;
        ActiveUntil.IsVisible = status == VoucherStatus.Active;
        // Partners stays visible for both Unavailable and Active.
        Partners.IsVisible = status != VoucherStatus.Expired;

        switch (status)
        {
            case VoucherStatus.Active:
                SetStatusContent(Translations.ActiveVoucherGreeting, voucherValueModel);
                SetStatusColor("HumanWhite", "AppPurple");
                break;
            case VoucherStatus.Expired:
                SetStatusContent(Translations.ExpiredVoucherGreeting, voucherValueModel);
                SetStatusColor("Gray_828282", "Color_F3F3FF");
                break;
            default:
                break;
        }
    }

#pragma warning disable CS0618
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        ColorConstants.RestoreDefaultTabBarBackgroundColor();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Dark theme takes the AppPurple resource and light theme takes LightPurple; a missing key
        // leaves the tab bar color as it is.
        if (Microsoft.Maui.Controls.Application.Current.RequestedTheme == AppTheme.Dark)
        {
            if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("AppPurple", out var value))
            {
                ColorConstants.TabBarBackgroundColor = (Color)value;
            }
        }
        else
        {
            if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("LightPurple", out var light))
            {
                ColorConstants.TabBarBackgroundColor = (Color)light;
            }
        }
    }

    void SetStatusContent(string greeting, VoucherValueModel model)
    {
        // The greeting template gets the first name as {0} and a line break as {1}.
        var formatedGreeting = string.Format(greeting, _viewModel.FirstName, "\n");
        Greeting.Text = formatedGreeting;
        Total.Text = model == null ? string.Empty : model.Value.ToString();

        if (model?.Date != null && DateTime.TryParse(model.Date, out var parsedDate))
        {
            var date = parsedDate.AddYears(1);
            // A date parsed as 5 March of year Y shows as "05.03." followed by the last two digits
            // of Y+1.
            var text = $"{date.ToString("dd.MM.yy")}";
            var formattedText = string.Format(Translations.VoucherActiveUntil, text);
            ActiveUntil.Text = formattedText;
        }
    }

    void SetStatusColor(string lineColor, string bgColor)
    {
        // Both colors come from application resources by key, and a key that is not found leaves
        // that part unchanged.
        if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(lineColor, out var value))
        {
            var color = (Color)value;
            interruptedLine.Stroke = color;
            SoldLabel.TextColor = color;
            Total.TextColor = color;
            CurrencyLabel.TextColor = color;
            SoldLabel.TextColor = color;
            Greeting.TextColor = color;
        }

        if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(bgColor, out var bgcolor))
        {
            StatusFrame.BackgroundColor = (Color)bgcolor;
        }
    }
#pragma warning restore CS0618
}
