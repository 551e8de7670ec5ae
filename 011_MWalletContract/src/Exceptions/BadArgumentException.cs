/*
 * Argument-error exception: the one-argument form leaves ErrorId at "unknownError", and the
 * two-argument form sets it.
 */
namespace MWallet.Contract.Exceptions
{
    public class BadArgumentException : BaseException
    {
        public BadArgumentException(string message) : base(message)
        {
        }

        public BadArgumentException(string errorId, string message) : base(errorId, message)
        {

        }
    }
}
