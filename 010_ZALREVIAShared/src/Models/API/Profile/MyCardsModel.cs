/*
 * A stored payment card with two derived display values. Icon picks an image file name from
 * CardType, and CardNumberFormating shows only the end of the card number.
 */
namespace ZALREVIA.Shared.Models.API.Profile;

public class MyCardsModel
{
    public string Id { get; set; }
    public string Idnp { get; set; }
    public string CardId { get; set; }
    public string CardNumber { get; set; }
    public CardTypes CardType { get; set; }
    public string CreatedAt { get; set; }

    public string Icon
    {
        get
        {
            // Unknown and any value not listed fall back to the same generic card image.
            switch (this.CardType)
            {
                case CardTypes.Visa:
                    return "visa.png";
                case CardTypes.Mastercard:
                    return "mastercard.png";
                case CardTypes.AmericanExpress:
                    return "americanexpress.png";
                case CardTypes.Discover:
                    return "discover.png";
                case CardTypes.Unknown:
                    return "ic_card.png";
                default:
                    return "ic_card.png";
            }
        }
    }

    public string CardNumberFormating
    {
        get
        {
            if (string.IsNullOrEmpty(CardNumber))
                return "Unknow";
            // Keeps the last two characters, so "12345678" gives "78". A one-character number is
            // returned whole, and null or empty gives the literal "Unknow".
            return CardNumber.Substring(Math.Max(0, CardNumber.Length - 2));
        }
    }
}
