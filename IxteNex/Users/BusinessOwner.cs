/*
 * Extends User with a business owner's address, bank details, registration data, branding and
 * delivery setup, and lists registration-type abbreviations as constants.
 */
namespace IxteNex.Users
{
    public class BusinessOwners : User
    {
        public string BrandName { get; set; }
        public string HouseNumber { get; set; }
        public string Street { get; set; }
        public string LocalGovernmentArea { get; set; }
        public string City { get; set; }
        public string AreaCode { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string BankAccountName { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankName { get; set; }
        /// <summary>
        /// Bank and identity details are plain strings; BankName is free text and is not tied to
        /// the bank-name constants by type.
        /// </summary>
        public string BvnNumber { get; set; }
        public string TypeOfAccount { get; set; }
        public string PermitOrCertifacte { get; set; }
        public string WebLink { get; set; }
        public string BusinessRegisteredName { get; set; }
        public string BusinessRegisteredNumber { get; set; }
        public string BusinessRegistrationType { get; set; }
        public string Logo { get; set; }
        public int NumberOfRiders { get; set; }
        public bool IsInhouseDelivery { get; set; }
        public string BusinessPhoneNumber { get; set; }
    }

    /// <summary>
    /// A non-static class holding only consts; each value is the short suffix text, e.g.
    /// LIMITEDLIABILITY is "Ltd", and BusinessRegistrationType is a string that nothing here
    /// restricts to these values.
    /// </summary>
    public class BusinessRegisteredType
    {
        public const string LIMITEDLIABILITY = "Ltd";
        public const string PUBLICLIMITEDCOMPANY = "Plc";
        public const string UNLIMITEDLIABAILTY = "Ultd";
        public const string SOLEPROPIETORSHIP = "Business Name";
        public const string LIMITEDBYGUARANTEE = "Gte";
        public const string PRIVATELIMITEDLIABILITY = "Pty Ltd";
    }
}
