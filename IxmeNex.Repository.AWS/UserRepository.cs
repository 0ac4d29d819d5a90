using Amazon.DynamoDBv2.DocumentModel;
using IxteNex.Users;
using System;

namespace IxmeNex.Repository.AWS
{
    /// <summary>
    /// Base of the repositories whose accounts live in the "User" table.
    /// </summary>
    public class UserRepository
    {
        protected IAWSConfiguration _aWSConfiguration;

        protected ITable table;

        public UserRepository(IAWSConfiguration aWSConfiguration)
        {
            _aWSConfiguration = aWSConfiguration ?? throw new ArgumentNullException(nameof(aWSConfiguration));
        }

        /// <summary>
        /// Loads the "User" table and builds the attributes every account shares; callers add Id, UserType and their own.
        /// </summary>
        protected Document CreateUser(User model)
        {
            table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");

            var user = new Document();
            if (model.FirstName != null)
                user["FirstName"] = model.FirstName;
            if (model.LastName != null)
                user["LastName"] = model.LastName;
            if (model.FullName != null)
                user["FullName"] = model.FullName;
            if (model.Username != null)
                user["Username"] = model.Username;
            if (model.EmailAddress != null)
                user["EmailAddress"] = model.EmailAddress;
            if (model.PhoneNumber != null)
                user["PhoneNumber"] = model.PhoneNumber;
            if (model.Password != null)
                user["Password"] = model.Password;
            if (model.ProfilePhoto != null)
                user["ProfilePhoto"] = model.ProfilePhoto;
            if (model.ReferralCode != null)
                user["ReferralCode"] = model.ReferralCode;
            user["CreationDateTime"] = model.CreationDateTime.ToString("o");
            // BusinessOwners hides these with its own, which it writes itself; here they are null for it.
            if (model.HouseNumber != null)
                user["HouseNumber"] = model.HouseNumber;
            if (model.Street != null)
                user["Street"] = model.Street;
            if (model.LocalGovernmentArea != null)
                user["LocalGovernmentArea"] = model.LocalGovernmentArea;
            if (model.City != null)
                user["City"] = model.City;
            if (model.AreaCode != null)
                user["AreaCode"] = model.AreaCode;
            if (model.State != null)
                user["State"] = model.State;
            if (model.Country != null)
                user["Country"] = model.Country;
            return user;
        }
    }
}
