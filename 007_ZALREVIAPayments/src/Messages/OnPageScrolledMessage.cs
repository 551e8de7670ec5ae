namespace ZALREVIA.Payments.Messages.BankAccointsPageMessages;

/// <summary>
/// Sent when the accounts list scrolls; DidScroll is false back at the top.
/// </summary>
public class OnPageScrolledMessage
{
    public bool DidScroll { get; set; }
}
