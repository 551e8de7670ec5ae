namespace ZALREVIA.Payments.Enums;

/// <summary>
/// An invoice's state, sent by the server as its number in this order.
/// </summary>
public enum OrderStatus
{
    Active,
    PartiallyPaid,
    Paid,
    Expired,
    Refunded,
    Cancelled,
    Completed,
    Refunding
}
