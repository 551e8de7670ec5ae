namespace ZALREVIA.Payments.Models.PaymentProcess
{
    /// <summary>
    /// A saved card's brand, sent by the server as its number.
    /// </summary>
    public enum CardType
    {
        Unknown,
        Visa,
        Mastercard,
        AmericanExpress,
        Discover
    }
}
