/*
 * Hosts the templates screen: binds it to its view model, passes each page appearance to it, and
 * scrolls the list when the view model reports the last template expanded.
 */
using ZALREVIA.Payments.ViewModels.Templates;

namespace ZALREVIA.Payments.Views.Templates;

public partial class TemplatesMainPage : ContentPage
{
	private TemplatesMainViewModel _viewModel;

	public TemplatesMainPage(TemplatesMainViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
		_viewModel = viewModel;

		Appearing += OnPageAppearing;

		// The view model calls this with the item index to centre in view.
		_viewModel.OnLastTemplateExpanded = (scrollTo) => ScrollToBottom(scrollTo);
	}

	private void ScrollToBottom(int scrollTo)
	{
		if (TemplatesCollection != null)
		{
			Task.Run(async () =>
			{
				// Waits briefly off the UI thread, then scrolls on the main thread.
				await Task.Delay(TimeSpan.FromMilliseconds(50));
				Device.InvokeOnMainThreadAsync(() =>
				{
					TemplatesCollection.ScrollTo(scrollTo, -1, ScrollToPosition.Center, true);
				});
			});
		}
	}

	private void OnPageAppearing(object? sender, EventArgs e)
	{
		_viewModel.OnPageAppearing();
	}
}
