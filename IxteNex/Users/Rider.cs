/*
 * Extends User with a rider's vehicle, licence, permit and certificate documents, bank details,
 * ownership and coordinates, every field a string.
 */
namespace IxteNex.Users
{
    public class Rider : User
    {
        public string DriversLicense { get; set; }
        public string TransportRegisterationNumber { get; set; }
        /// <summary>
        /// A string, not an enum, so nothing here limits it to the TransportTypes values.
        /// </summary>
        public string TransportType { get; set; }
        public string ProofOfOwnership { get; set; }
        public string HackneyPermit { get; set; }
        public string InsuranceCertificate { get; set; }
        public string CertificateOfRoadWorthiness { get; set; }
        public string LocalGorvenmentRegistration { get; set; }
        public string LocalGorvernmentSticker { get; set; }
        public string BankAccountName { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankName { get; set; }
        public string VehicleImage { get; set; }
        /// <summary>
        /// Coordinates are strings, like those in RiderRealtimeData, so numeric use needs parsing.
        /// </summary>
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        /// <summary>
        /// Owner and OwnerId are separate strings, kept in step only by whatever code sets them.
        /// </summary>
        public string Owner { get; set; }
        public string Make { get; set; }
        public string YearOfManufacture { get; set; }
        public string OwnerId { get; set; }
        public string DriversLicenseBackImage { get; set; }
        public string DriversLicenseFrontImage { get; set; }
        public string FuelType { get; set; }
        public string DateOfRegistration { get; set; }
        public string TransportColor { get; set; }
    }
}
