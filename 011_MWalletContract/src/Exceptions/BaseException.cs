/*
 * Abstract base for the contract's exceptions. Every constructor copies the message into
 * Description and sets ErrorId, which is "unknownError" unless the caller passes one.
 */
using System;

namespace MWallet.Contract.Exceptions
{
    public abstract class BaseException : Exception
    {
        public string Description { get; private set; }
        public string ErrorId { get; private set; }

        protected BaseException(string msg) : base(msg)
        {
            ErrorId = "unknownError";
            Description = msg;
        }

        protected BaseException(string msg, Exception inner) : base(msg, inner)
        {
            ErrorId = "unknownError";
            Description = msg;
        }

        /// <summary>
        /// Two strings bind here, not to the (msg, inner) overload, because a string is not an
        /// Exception. The private setters fix both values once construction ends.
        /// </summary>
        protected BaseException(string errorId, string msg, Exception inner = null) : base(msg, inner)
        {
            ErrorId = errorId;
            Description = msg;
        }
    }
}
