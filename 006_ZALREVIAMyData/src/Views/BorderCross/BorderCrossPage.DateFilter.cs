/*
 * Page code for the border crossings list. It binds the view model and has it load each time the
 * page appears. Each picked start or end date is copied both into the date field's text as
 * dd.MM.yyyy and into the view model's period.
 */
namespace ZALREVIA.MyData.Src.Views.BorderCross
{
    public partial class BorderCrossPage
    {
        private readonly BorderCrossViewModel _viewModel;

        public BorderCrossPage(BorderCrossViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.OnAppearing();
        }

        private void FromDateSelected(object sender, DateChangedEventArgs e)
        {
            // A cleared date (null) sets the text to null and leaves that bound of the period
            // unset.
            FromDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
            _viewModel.From = e.NewDate;
        }

        private void ToDateSelected(object sender, DateChangedEventArgs e)
        {
            ToDateSelector.Typed = e.NewDate?.ToString("dd.MM.yyyy");
            _viewModel.To = e.NewDate;
        }

        private sealed partial class CrossingItemTemplate
        {
            internal object[] parentValues;
        }
    }
}
