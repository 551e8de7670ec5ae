namespace ZALREVIA.Payments.Enums;

/// <summary>
/// The bank's result of a payment, sent by the server as its number in this order.
/// </summary>
public enum PaymentStatus
{
    OK,
    FAILED,
    CREATED,
    PENDING,
    DECLINED,
    REVERSED,
    AUTOREVERSED,
    TIMEOUT
}
