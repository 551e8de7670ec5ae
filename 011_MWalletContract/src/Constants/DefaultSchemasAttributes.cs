/*
 * Holds attribute-name constants for the default schemas, plus three lists of attribute names
 * built by reflection over the DriverLicense, Identity and Vehicle models. Each list property
 * fills its list on first read from the model's public property names and caches it in a private
 * static field. Later reads return that same instance without reflecting again.
 */
using MWallet.Contract.Models.Identities;
using System.Collections.Generic;
using System.Reflection;

namespace MWallet.Contract.Constants
{
    public static class DefaultSchemasAttributes
    {
        public const string CategoriesAttributeName = "Categories";
        public const string PhotoAttributeName = "Photo";
        public const string SignatureAttributeName = "Signature";
        public const string NumberAttributeName = "Number";
        public const string IdentityRegistrationAttributeName = "Registration";
        public const string IdnpAttributeName = "IDNP";
        public const string SpecialRemarksAttributeName = "SpecialRemarks";

        /// <summary>
        /// Cache for DrivingLicenseSchemaAttributes, null until the getter first runs.
        /// </summary>
        private static List<string> drivingLicenseSchemaAttributes;
        public static List<string> DrivingLicenseSchemaAttributes
        {
            get
            {
                // Once built, the cached list is returned; every caller shares this one mutable
                // instance, so a change made by one caller is seen by all later readers.
                if (drivingLicenseSchemaAttributes is not null)
                    return drivingLicenseSchemaAttributes;

                drivingLicenseSchemaAttributes = new List<string>();

                // GetProperties() yields public instance and static properties, and each name is
                // added once, in the order it returns them.
                foreach (PropertyInfo prop in typeof(DriverLicense).GetProperties())
                {
                    // The constant added here equals prop.Name, so both branches add the same
                    // string and the list holds exactly the property names.
                    if (prop.Name == CategoriesAttributeName)
                        drivingLicenseSchemaAttributes.Add(CategoriesAttributeName);
                    else
                        drivingLicenseSchemaAttributes.Add(prop.Name);
                }

                return drivingLicenseSchemaAttributes;
            }
        }

        private static List<string> identitySchemaAttributes;
        public static List<string> IdentitySchemaAttributes
        {
            get
            {
                if (identitySchemaAttributes is not null)
                    return identitySchemaAttributes;

                identitySchemaAttributes = new List<string>();

                foreach (PropertyInfo prop in typeof(Identity).GetProperties())
                {
                    // As with Categories above, the constant equals prop.Name, so the result is
                    // the plain property name list.
                    if (prop.Name == IdentityRegistrationAttributeName)
                        identitySchemaAttributes.Add(IdentityRegistrationAttributeName);
                    else
                        identitySchemaAttributes.Add(prop.Name);
                }

                return identitySchemaAttributes;
            }
        }

        private static List<string> vehicleRegistrationSchemaAttributes;
        public static List<string> VehicleRegistrationAttributes
        {
            get
            {
                if (vehicleRegistrationSchemaAttributes is not null)
                    return vehicleRegistrationSchemaAttributes;

                vehicleRegistrationSchemaAttributes = new List<string>();

                // Unlike the other two lists, no name gets special handling here.
                foreach (PropertyInfo prop in typeof(Vehicle).GetProperties())
                {
                    vehicleRegistrationSchemaAttributes.Add(prop.Name);
                }

                return vehicleRegistrationSchemaAttributes;
            }
        }
    }
}
