/*
 * Names of the four default schemas: digital identity, driver license, vehicle registration and
 * minors' digital identity.
 */
namespace MWallet.Contract.Constants
{
    public static class DefaultSchemaNames
    {
        public const string IdentitySchemaName = "DigitalIdentity";
        public const string DriverLicenseSchemaName = "DriverLicense";
        public const string VehicleRegistrationSchemaName = "VehicleRegistration";
        public const string MinorsIdentitySchemaName = "MinorsDigitalIdentity";
    }
}
