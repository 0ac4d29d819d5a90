/*
 * Reads and writes business-owner records and the documents they upload. CreateAsync adds owner
 * fields to the base class's user document and puts it through the base table, while UpdateAsync
 * and FindByID load the "User" table and work by Id. Documents live in one S3 bucket, under a
 * folder named by the lowercased registered business name. Upload, list and delete must therefore
 * see the same BusinessRegisteredName to reach the same keys. Download takes a full key instead.
 */
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.S3.Model;
using IxteNex.Repository;
using IxteNex.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IxmeNex.Repository.AWS
{
    public class BusinessOwnerRepository : UserRepository, IBusinessOwnersRepository
    {
        public BusinessOwnerRepository(IAWSConfiguration aWSConfiguration) : base(aWSConfiguration) { }

        public async Task<BusinessOwners> UploadDocuments(BusinessOwners model, IEnumerable<string> documents)
        {
            string existingBucketName = "ixmenex"; //bucketing by business owner

            // Keys take the form lowercased name/documents/file name: for BusinessRegisteredName
            // "Sample Foods" and document "/tmp/cert.pdf" the object goes to "sample
            // foods/documents/cert.pdf". A null BusinessRegisteredName throws before any upload
            // starts.
            string folderName = model.BusinessRegisteredName.ToLower();
            string folderPath = folderName + "/documents";

            // Each entry is a local path that the SDK reads and uploads, one at a time. A failed
            // upload ends the loop with its exception, and files already sent stay in the bucket.
            // A file with the same name replaces the earlier object.
            foreach (var document in documents)
            {
                var request = new PutObjectRequest
                {
                    BucketName = existingBucketName,
                    Key = $"{folderPath}/{Path.GetFileName(document)}",
                    FilePath = document ?? ""
                };
                await base._aWSConfiguration.GetS3Client().PutObjectAsync(request);
            }

            return model;
        }

        public async Task<BusinessOwners> FetchDocumentList(BusinessOwners model)
        {
            string existingBucketName = "ixmenex"; //bucketing by business owner

            // The trailing slash limits the prefix to objects inside this owner's documents
            // folder, the same keys UploadDocuments writes.
            string folderPath = "" + model.BusinessRegisteredName.ToLower() + "/documents/";
            var request = new ListObjectsRequest()
            {
                BucketName = existingBucketName,
                Prefix = folderPath
            };

            await base._aWSConfiguration.GetS3Client().ListObjectsAsync(request);

            return model;
        }

        /// <summary>
        /// filepath is the full object key and is not joined with any folder, e.g. "sample
        /// foods/documents/cert.pdf".
        /// </summary>
        public async Task<byte[]> DownloadDocument(string filepath)
        {
            string existingBucketName = "ixmenex"; //bucketing by business owner

            byte[] data = null;

            var request = new GetObjectRequest()
            {
                BucketName = existingBucketName,
                Key = filepath,
            };

            try
            {
                using (var response = await base._aWSConfiguration.GetS3Client().GetObjectAsync(request))
                {
                    Stream webStream = response.ResponseStream;
                    if (response.ResponseStream != null)
                    {
                        // The body is copied into memory in 16 KB chunks until Read returns 0, so
                        // the whole object ends up in one array.
                        byte[] buffer = new byte[16384];

                        using (MemoryStream ms = new MemoryStream())
                        {
                            int read;
                            while ((read = webStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                ms.Write(buffer, 0, read);
                            }
                            data = ms.ToArray();
                        }
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                // Any failure, such as a key that does not exist, is written to the console and
                // gives null. A response without a stream also gives null.
                Console.WriteLine(ex);
                return data;
            }
        }

        public async Task<BusinessOwners> DeleteDocument(BusinessOwners model, string filePath)
        {
            string existingBucketName = "ixmenex"; //bucketing by business owner
            string folderPath = "" + model.BusinessRegisteredName.ToLower() + "/documents/";

            // Only the file name of filePath is kept and placed under the owner's folder. For
            // owner "Sample Foods", both "x/y/cert.pdf" and "cert.pdf" delete "sample
            // foods/documents/cert.pdf".
            var request = new DeleteObjectRequest
            {
                BucketName = existingBucketName,
                Key = folderPath + Path.GetFileName(filePath)
            };
            await base._aWSConfiguration.GetS3Client().DeleteObjectAsync(request);
            return model;

        }

        public async Task<BusinessOwners> CreateAsync(BusinessOwners model)
        {
            // The base class builds the common user fields; the owner fields below are added on
            // top of that document.
            var user = this.CreateUser(model);

            user["Id"] = model.Id;
            // Null fields are left out, so the item simply lacks those attributes and FindByID
            // leaves them unset. UserType is stored by its name, which Enum.Parse in FindByID
            // reads back.
            if (model.UserType != null)
                user["UserType"] = model.UserType.ToString();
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
            if (model.BankAccountName != null)
                user["BankAccountName"] = model.BankAccountName;
            if (model.BankAccountNumber != null)
                user["BankAccountNumber"] = model.BankAccountNumber;
            if (model.BankName != null)
                user["BankName"] = model.BankName;
            if (model.BrandName != null)
                user["BrandName"] = model.BrandName;
            if (model.BusinessPhoneNumber != null)
                user["BusinessPhoneNumber"] = model.BusinessPhoneNumber;
            if (model.BusinessRegisteredName != null)
                user["BusinessRegisteredName"] = model.BusinessRegisteredName;
            if (model.BusinessRegistrationType != null)
                user["BusinessRegistrationType"] = model.BusinessRegistrationType;
            if (model.WebLink != null)
                user["WebLink"] = model.WebLink;
            if (model.Logo != null)
                user["Logo"] = model.Logo;
            if (model.NumberOfRiders != null)
                user["NumberOfRiders"] = model.NumberOfRiders;

            var config = new PutItemOperationConfig { ReturnValues = Amazon.DynamoDBv2.DocumentModel.ReturnValues.AllOldAttributes };

            // The put replaces any stored item with the same key as a whole, so attributes left
            // out here disappear from it.
            await this.table.PutItemAsync(user, config);

            return model;
        }
        public async Task<BusinessOwners> UpdateAsync(BusinessOwners model)
        {
            ITable table = Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");

            // The stored item is fetched first so that attributes the model does not set keep
            // their stored values when the whole document is written back.
            Document doc = await table.GetItemAsync(model.Id);

            // Only what the caller set is written: fields left at their defaults, value types
            // included, are skipped.
            var setOnly = JsonSerializer.Create(new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });
            // The values are converted to strings, so NumberOfRiders 3 is written as the string
            // "3" rather than as a number.
            Dictionary<string, string> jsonDict = JObject.FromObject(model, setOnly).ToObject<Dictionary<string, string>>();

            foreach (var key in jsonDict.Keys)
            {
                // Keys are the serialized property names, and they become the attribute names on
                // the item.
                if (jsonDict[key] != null)
                    doc[key] = jsonDict[key];
            }

            var config = new UpdateItemOperationConfig { ReturnValues = Amazon.DynamoDBv2.DocumentModel.ReturnValues.AllNewAttributes };

            await table.UpdateItemAsync(doc, config);

            return model;
        }

        public async Task<BusinessOwners> FindByID(string id)
        {
            ITable table = Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");

            var doc = await table.GetItemAsync(id);
            // An id with no item gives null rather than an empty model.
            if (doc == null)
                return null;

            BusinessOwners modelObj = new BusinessOwners();

            // Id is the table key, so a fetched item carries it. The other fields are read in
            // their own try blocks because Document's indexer throws for a missing attribute; an
            // absent attribute then leaves only that property at its default.
            if (doc["Id"] != null)
                modelObj.Id = doc["Id"];
            try
            {
                if (doc["BrandName"] != null)
                    modelObj.BrandName = doc["BrandName"];
            }
            catch (Exception ex)
            {

            }
            try
            {
                if (doc["HouseNumber"] != null)
                    modelObj.HouseNumber = doc["HouseNumber"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["Street"] != null)
                    modelObj.Street = doc["Street"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["LocalGovernmentArea"] != null)
                    modelObj.LocalGovernmentArea = doc["LocalGovernmentArea"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["City"] != null)
                    modelObj.City = doc["City"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["AreaCode"] != null)
                    modelObj.AreaCode = doc["AreaCode"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["State"] != null)
                    modelObj.State = doc["State"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["Country"] != null)
                    modelObj.Country = doc["Country"];
            }
            catch (Exception ex)
            {
            }

            try
            {
                if (doc["FirstName"] != null)
                    modelObj.FirstName = doc["FirstName"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["LastName"] != null)
                    modelObj.LastName = doc["LastName"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["FullName"] != null)
                    modelObj.FullName = doc["FullName"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["PhoneNumber"] != null)
                    modelObj.PhoneNumber = doc["PhoneNumber"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["Password"] != null)
                    modelObj.Password = doc["Password"];
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (doc["EmailAddress"] != null)
                    modelObj.EmailAddress = doc["EmailAddress"];
            }
            catch (Exception ex)
            {

            }
            // Enum.Parse accepts the name that CreateAsync stores, and it also accepts a numeric
            // string.
            if (doc["UserType"] != null)
                modelObj.UserType = (UserTypes)Enum.Parse(typeof(UserTypes), doc["UserType"]);

            try
            {
                if (doc["Logo"] != null)
                    modelObj.Logo = doc["Logo"];

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // The three bank fields share one try, so a value that fails to convert leaves the
            // bank fields after it unset.
            try
            {
                if (doc.ContainsKey("BankName"))
                    modelObj.BankName = doc["BankName"];
                if (doc.ContainsKey("BankAccountNumber"))
                    modelObj.BankAccountNumber = doc["BankAccountNumber"];
                if (doc.ContainsKey("BankAccountName"))
                    modelObj.BankAccountName = doc["BankAccountName"];
            }
            catch (Exception ex)
            {

            }
            // These attributes are checked with ContainsKey but share one try. If the
            // NumberOfRiders cast throws, BusinessRegisteredName, BusinessRegistrationType and
            // WebLink stay unset, so the order of these lines matters.
            try
            {
                if (doc.ContainsKey("BusinessPhoneNumber"))
                    modelObj.BusinessPhoneNumber = doc["BusinessPhoneNumber"];
                if (doc.ContainsKey("NumberOfRiders"))
                    modelObj.NumberOfRiders = (int)doc["NumberOfRiders"];
                if (doc.ContainsKey("BusinessRegisteredName"))
                    modelObj.BusinessRegisteredName = doc["BusinessRegisteredName"];
                if (doc.ContainsKey("BusinessRegistrationType"))
                    modelObj.BusinessRegistrationType = doc["BusinessRegistrationType"];
                if (doc.ContainsKey("WebLink"))
                    modelObj.WebLink = doc["WebLink"];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return modelObj;
        }
    }
}
