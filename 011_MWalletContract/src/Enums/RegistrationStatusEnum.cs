/*
 * Members start at 1, so default(RegistrationStatusEnum) is 0 and matches no member.
 */
namespace MWallet.Contract.Enums
{
    public enum RegistrationStatusEnum
    {
        Current = 1,
        NotCurrent
    }
}
