/*
 * Base entity shape: a Guid key, a creation time and an optional last-update time.
 */
using System;

namespace MWallet.Contract.Abstractions
{
    public class BaseEntity
    {
        public Guid Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}
