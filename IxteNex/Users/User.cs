/*
 * Holds the fields every account kind shares. UserRepository.CreateUser writes each of the text
 * fields, when it is not null, as a DynamoDB attribute of the same name.
 */
using System;

namespace IxteNex.Users
{
    /// <summary>
    /// What every account holds, whatever its kind.
    /// </summary>
    public class User
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string Username { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
        public string ProfilePhoto { get; set; }
        public string ReferralCode { get; set; }
        /// <summary>
        /// RiderRepository stores this as the text of the enum member's name.
        /// </summary>
        public UserTypes UserType { get; set; }
        /// <summary>
        /// Stored by CreateUser as round-trip "o" text, which keeps the offset.
        /// </summary>
        public DateTimeOffset CreationDateTime { get; set; }
        public string HouseNumber { get; set; }
        public string Street { get; set; }
        public string LocalGovernmentArea { get; set; }
        public string City { get; set; }
        public string AreaCode { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
    }
}
