/*
 * Shows a confirmation popup whose XAML binds to its own properties, and returns true or false to
 * the caller when a button closes it. A null or empty negative text switches it to a single-button
 * layout.
 */
using CommunityToolkit.Maui.Views;

namespace ZALREVIA.Shared.Views.Popups;

public partial class SimpleConfirmationPopup : Popup
{
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    public string PositiveText { get; set; } = "";
    public string NegativeText { get; set; } = "";
    public bool DescriptionVisible { get; set; } = false;
    public bool IsRedPositiveButton { get; set; } = false;
    public bool IsWithTwoAction { get; set; }
    public int ColumnSpanPositiveText { get; set; }

    public SimpleConfirmationPopup(string title, string positiveText, string negativeText, bool isRedPositiveButton, string message = "")
    {
        // These properties raise no change notifications, so all of them are assigned before
        // InitializeComponent creates the bindings.
        BindingContext = this;

        Title = title;
        Description = message;
        PositiveText = positiveText;
        NegativeText = negativeText;

        IsRedPositiveButton = isRedPositiveButton;
        DescriptionVisible = !string.IsNullOrEmpty(message);

        ColumnSpanPositiveText = 1;
        IsWithTwoAction = true;
        // With a null or empty negative text, the positive button spans 3 columns instead of 1 and
        // takes the whole row.
        if (string.IsNullOrEmpty(negativeText))
        {
            IsWithTwoAction = false;
            ColumnSpanPositiveText = 3;
        }

        InitializeComponent();
    }

    private void PositiveButtonClicked(object sender, EventArgs e)
    {
        // The caller awaiting the popup gets true here and false from the negative button.
        Close(true);
    }

    private void NegativeButtonClicked(object sender, EventArgs e)
    {
        Close(false);
    }
}
