/*
 * Subject type strings Children and Vehicles, matching the same-named ProofNames values.
 */
namespace MWallet.Contract.Constants
{
    public static class SubjectsTypes
    {
        public const string Children = "Children";
        public const string Vehicles = "Vehicles";
    }
}
