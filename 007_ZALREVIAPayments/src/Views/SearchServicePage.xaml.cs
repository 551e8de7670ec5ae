/*
 * Shows the service search screen: it binds the supplied view model and, once the page has loaded,
 * focuses the search field after a short delay.
 */
using ZALREVIA.Payments.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Threading.Tasks;

namespace ZALREVIA.Payments.Views;

public partial class SearchServicePage : ContentPage
{
    public SearchServicePage(SearchServiceViewModel viewModel)
	{
		InitializeComponent();

        BindingContext = viewModel;
        Loaded += SearchServicePage_Loaded;
    }

    private async void SearchServicePage_Loaded(object sender, EventArgs e)
    {
        // Focus is requested 200 ms after Loaded fires rather than immediately.
        await Task.Delay(200);
        ServiceSearchView.DoFocus();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }
}
