/*
 * Not-found exception that builds its message from the entity type's Name and the lookup key.
 * Overloads that take an errorId chain to the last constructor; the others leave ErrorId as
 * "unknownError".
 */
using System;

namespace MWallet.Contract.Exceptions
{
    public class EntityNotFoundException : BaseException
    {
        /// <summary>
        /// The message passed on is null, so Description is null, and only ErrorId and the inner
        /// exception describe the failure.
        /// </summary>
        public EntityNotFoundException(string errorId, Exception inner = null) : this(errorId, null, inner)
        {

        }

        public EntityNotFoundException(Type entityType,
            Exception inner = null) : base(entityType.Name + " not found", inner)
        {
        }

        public EntityNotFoundException(Type entityType, Guid requestedGuid,
            Exception inner = null) : base($"{entityType.Name} with Id '{requestedGuid}' not found", inner)
        {
        }

        public EntityNotFoundException(Type entityType, string id,
            Exception inner = null) : base($"{entityType.Name} with Id '{id}' not found", inner)
        {
        }

        public EntityNotFoundException(Type entityType, Guid requestedGuid, string errorId,
            Exception inner = null) : this(errorId, $"{entityType.Name} with Id '{requestedGuid}' not found", inner)
        {
        }

        /// <summary>
        /// Example: (typeof(Order), "Code", "X1", "orderMissing") gives the message "Order with
        /// Code 'X1' not found".
        /// </summary>
        public EntityNotFoundException(Type entityType, string queriedColumn, string queryValue, string errorId,
            Exception inner = null) : this(errorId, $"{entityType.Name} with {queriedColumn} '{queryValue}' not found", inner)
        {

        }

        public EntityNotFoundException(string errorId, string message, Exception inner = null) : base(errorId, message, inner)
        {
        }
    }
}
