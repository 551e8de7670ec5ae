/*
 * Binds the page to an injected view model and forwards each appearance of the page to the view
 * model's asynchronous OnAppearing.
 */
namespace ZALREVIA.MyData.Src.Views.ImmovableProperty
{
    public partial class ImmovablePropertyPage : ContentPage
    {
        private readonly ImmovablePropertyViewModel _viewModel;

        public ImmovablePropertyPage(ImmovablePropertyViewModel viewModel)
        {
            InitializeComponent();
            // One instance serves as both the stored field and the binding context.
            BindingContext = _viewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.OnAppearing();
        }
    }
}
