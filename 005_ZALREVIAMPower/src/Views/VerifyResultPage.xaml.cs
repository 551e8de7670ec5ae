/*
 * Binds the supplied view model and stamps the current local time onto the page once, when it is
 * built.
 */
using ZALREVIA.MPower.ViewModels;

namespace ZALREVIA.MPower.Views
{
    public partial class VerifyResultPage : ContentPage
    {
        public VerifyResultPage(VerifyResultViewModel viewModel)
        {
            InitializeComponent();
            
            BindingContext = viewModel;
            var now = DateTime.Now;
            // Day-first date and 24-hour time joined by a bullet; it is never refreshed
            // afterwards.
            var dateStr = $"{now:dd/MM/yyyy • HH:mm}";

            // VerificationDate only exists after InitializeComponent has run, so this must stay
            // below it.
            VerificationDate.Text = dateStr;
        }
    }
}
