/*
 * Access-denied exception. The first constructor takes the message before the errorId, the reverse
 * of BaseException's order; the second builds the message from entity, id and action.
 */
using System;

namespace MWallet.Contract.Exceptions
{
    public class ForbiddenException : BaseException
    {
        public ForbiddenException(string message, string errorId) : base(errorId, message)
        {
        }

        public ForbiddenException(Type entityType, string errorId, Guid requestedGuid, string action)
            : base(errorId, $"ForbiddenException - Entity : {entityType.Name}, Id : '{requestedGuid}' , Action : '{action}'")
        {
        }
    }
}
