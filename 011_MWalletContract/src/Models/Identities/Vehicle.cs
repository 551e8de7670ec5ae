/*
 * Vehicle registration data in one flat record. It holds identifiers (IDNV, VIN, registration
 * number, and body, chassis and engine numbers), make, model and technical figures. It also holds
 * the holder's IDNP and names with the VehicleRight text, registration dates and the issuer.
 * Numeric and date fields are nullable, so unknown values stay null instead of zero.
 */
using System;

namespace MWallet.Contract.Models.Identities
{
    public class Vehicle
    {
        public string IDNV { get; set; }
        public string VIN { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string RegistrationNumber { get; set; }
        public int? Year { get; set; }
        public string Category { get; set; }
        public string Color { get; set; }
        public string BodyNumber { get; set; }
        public string BodyType { get; set; }
        public string ChassisNumber { get; set; }
        public int? AuthorizedWeight { get; set; }
        public int? Weight { get; set; }
        public int? EngineVolume { get; set; }
        public string EngineType { get; set; }
        public string EngineNumber { get; set; }
        public int? NumberOfPlaces { get; set; }
        public DateTime? StateRegistrationDate { get; set; }
        public string IDNP { get; set; }
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string VehicleRight { get; set; }
        public DateTime? RegistrationDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string RegistrationDocumentNumber { get; set; }
        public string IssuedBy { get; set; }
        /// <summary>
        /// Plain strings, not SpecialRemark objects.
        /// </summary>
        public string[] SpecialRemarks { get; set; }
    }
}
