/*
 * Hosts the send-by-email view model in a page and routes its result messages to the page's bottom
 * snack bar; dismissing that snack returns to the previous screen only after a successful send.
 */
using Microsoft.Maui.Controls;
using ZALREVIA.Payments.ViewModels.Invoice;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.Payments.Views.Invoice
{
    public partial class SendByEmailBottomSheet : ContentPage
    {
        public SendByEmailBottomSheet(SendByEmailViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
            viewModel.ShowSnackMessage = ShowSnackMessage;

            // A failed send leaves the page open after the message is dismissed.
            BottomSnack.Dismissed = () =>
            {
                if (viewModel.isSendSuccess)
                {
                    viewModel.Back();
                }
            };

            SendThePaymentNoteByEmail.Text = Translations.SendThePaymentNoteByEmail + ":";
            Spacer.HeightRequest = 1;
        }

        private async void ShowSnackMessage(bool result, string message)
        {
            await BottomSnack.ShowSnackMessage(result, message, 2000);
        }
    }
}
