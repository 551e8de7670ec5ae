/*
 * Contract for entities that carry a settable IsDeleted flag.
 */
namespace MWallet.Contract.Abstractions
{
    public interface ISoftDeletable
    {
        public bool IsDeleted { get; set; }
    }
}
