namespace ZALREVIA.Payments.Enums;

/// <summary>
/// The history tabs: payments made and money received.
/// </summary>
public enum PaymentHistoryTabType
{
    Payout,
    Payin
}
