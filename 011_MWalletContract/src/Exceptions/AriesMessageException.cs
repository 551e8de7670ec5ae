/*
 * Exception that carries an error id and a connection id next to its message; it derives from
 * Exception directly, not from BaseException.
 */
using System;

namespace MWallet.Contract.Exceptions
{
    public class AriesMessageException : Exception
    {
        public string ErrorId { get; set; }
        public string ConnectionId { get; set; }
        public AriesMessageException(
            string errorId,
            string message,
            string connectionId) : base(message)
        {
            ErrorId = errorId;
            ConnectionId = connectionId;
        }
    }
}
