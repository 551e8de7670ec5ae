namespace ZALREVIA.Payments.Models;

/// <summary>
/// The cultural voucher's state; Unavailable is the default, shown when no voucher is known.
/// </summary>
public enum VoucherStatus
{
    Unavailable,
    Active,
    Expired
}
