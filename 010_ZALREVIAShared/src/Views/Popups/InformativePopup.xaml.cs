/*
 * Shows a popup with a title, a message and one button, using its own properties as binding
 * source, and closes with result true when the button is clicked.
 */
using CommunityToolkit.Maui.Views;
using System;

namespace ZALREVIA.Shared.Views.Popups;

public partial class InformativePopup : Popup
{
    public string Title { get; set; }
    public string Message { get; set; }
    public string ButtonText { get; set; }

    public InformativePopup(string title, string message, string textButton)
    {
        BindingContext = this;

        Title = title ?? "";

        Message = message;
        ButtonText = textButton;
        // Values are assigned before the XAML loads because these plain properties raise no change
        // notification.
        InitializeComponent();

        // Hides the title element when the title passed in is null or empty.
        if (TitleDescription != null)
            TitleDescription.IsVisible = !string.IsNullOrEmpty(title);
    }

    private void ButtonClicked(object sender, EventArgs e)
    {
        Close(true);
    }
}
