/*
 * Describes a payment card: ids, Idnp, number, type, creation time as text and icon, with IsMDCard
 * true unless set otherwise.
 */
namespace ZALREVIA.Payments.Models.PaymentProcess
{
    public class Card
    {
        public string Id { get; set; }
        public string Idnp { get; set; }
        public string CardId { get; set; }
        public string CardNumber { get; set; }
        public CardType CardType { get; set; }
        public string CreatedAt { get; set; }

        public FileImageSource Icon { get; set; }
        public bool IsMDCard { get; set; } = true;
    }
}
