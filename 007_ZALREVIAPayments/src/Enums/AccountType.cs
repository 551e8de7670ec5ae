namespace ZALREVIA.Payments.Enums;

/// <summary>
/// What an account receives: a salary on a card, or a social payment.
/// </summary>
public enum AccountType
{
    SalaryBankAccount,
    SocialBankAccount
}
