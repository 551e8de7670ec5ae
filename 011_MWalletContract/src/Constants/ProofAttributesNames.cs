/*
 * Attribute name strings used in proofs: token and name identifier, public key, schema id, lists
 * of children, vehicles or subjects with the subjects' type, and markers for errors, revocation
 * and missing parameters. Each value equals its field name.
 */
namespace MWallet.Contract.Constants
{
    public static class ProofAttributesNames
    {
        public const string MPassToken = "MPassToken";
        public const string MPassNameIdentifier = "MPassNameIdentifier";
        public const string PublicKey = "PublicKey";
        public const string SchemaId = "SchemaId";
        public const string ChildrenList = "ChildrenList";
        public const string VehiclesList = "VehiclesList";
        public const string SubjectsList = "SubjectsList";
        public const string SubjectsType = "SubjectsType";
        public const string Error = "Error";
        public const string IsRevoked = "IsRevoked";
        public const string MissingParams = "MissingParams";
    }
}
