/*
 * Stores customers as items in the DynamoDB "User" table and keeps their uploaded files in S3
 * under "{Id}/documents/". The class builds on UserRepository, which supplies the base user
 * document (CreateUser), the table used by CreateAsync, and the AWS configuration behind every S3
 * and DynamoDB client here. CreateAsync writes a whole item with ShippingAddress and CardDetails
 * as nested maps. UpdateAsync overlays the model onto the stored item in that same shape. FindByID
 * rebuilds a Customer attribute by attribute, and GetAllAsync scans for matching items and reloads
 * each through FindByID.
 */
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.S3.Model;
using IxteNex;
using IxteNex.Payments;
using IxteNex.Repository;
using IxteNex.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace IxmeNex.Repository.AWS
{
    public class CustomerRepository : UserRepository, ICustomerRepository
    {
        /// <summary>
        /// Only forwards the configuration to UserRepository, whose table and _aWSConfiguration
        /// fields the methods below rely on.
        /// </summary>
        public CustomerRepository(IAWSConfiguration aWSConfiguration) : base(aWSConfiguration)
        {

        }

        /// <summary>
        /// Starts from the base user document and adds the customer-only attributes and nested
        /// maps. PutItemAsync replaces any stored item with the same key as a whole.
        /// </summary>
        public async Task<Customer> CreateAsync(Customer model)
        {
            var document = CreateUser(model);

            var ShippingAddressDocument = new Document();
            var CardDetailsDocument = new Document();

            // These are set after CreateUser, so they win over anything the base document already
            // holds under the same names.
            document["Id"] = model.Id;
            document["UserType"] = model.UserType.ToString();
            document["CustomerType"] = model.CustomerType.ToString();

            // With no address, the item gets no ShippingAddress attribute at all rather than an
            // empty map, and FindByID then leaves the property null.
            if (model.ShippingAddress != null)
            {
                ShippingAddressDocument.Add("Country", model.ShippingAddress.Country);
                ShippingAddressDocument.Add("HouseNumber", model.ShippingAddress.HouseNumber);
                ShippingAddressDocument.Add("LocalGovernmentArea", model.ShippingAddress.LocalGovernmentArea);
                ShippingAddressDocument.Add("Street", model.ShippingAddress.Street);
                ShippingAddressDocument.Add("State", model.ShippingAddress.State);
                document.Add("ShippingAddress", ShippingAddressDocument);
            }

            // The card's security code is never stored, and its number only masked.
            if (model.CardDetails != null)
            {
                CardDetailsDocument.Add("NameOnCard", model.CardDetails.NameOnCard);
                CardDetailsDocument.Add("Number", MaskedCardNumber(model.CardDetails.Number));
                CardDetailsDocument.Add("ExpiryMonth", model.CardDetails.ExpiryMonth);
                CardDetailsDocument.Add("ExpiryYear", model.CardDetails.ExpiryYear);
                document.Add("CardDetails", CardDetailsDocument);

            }
            
            var config = new PutItemOperationConfig
            {
                ReturnValues = ReturnValues.AllOldAttributes
            };

            await base.table.PutItemAsync(document, config);
            return model;
        }

        /// <summary>
        /// Uploads each local file to the fixed bucket, one PutObject per path, in list order.
        /// Path.GetFileName drops the local directory, so "C:/tmp/a.pdf" for customer "c1" becomes
        /// key "c1/documents/a.pdf". A second file with the same name replaces the first object.
        /// </summary>
        public async Task<Customer> UploadDocuments(Customer model, IEnumerable<string> documents)
        {
            string bucket = "ixmenex";
            string folderPath = model.Id + "/documents";

            foreach (var filename in documents)
            {
                var putRequest = new PutObjectRequest()
                {
                    BucketName = bucket,
                    Key = $"{folderPath}/{Path.GetFileName(filename)}",
                    FilePath = filename ?? ""
                };

                await _aWSConfiguration.GetS3Client().PutObjectAsync(putRequest);
            }
            return model;
        }

        /// <summary>
        /// The trailing slash limits the listing to keys inside this customer's documents folder,
        /// so a key such as "c1/documents-old/x" does not match for "c1".
        /// </summary>
        public async Task<Customer> FetchDocumentList(Customer model)
        {
            string bucket = "ixmenex";
            string folderPath = model.Id + "/documents/";

            var request = new ListObjectsRequest()
            {
                BucketName = bucket,
                Prefix = folderPath
            };

            await _aWSConfiguration.GetS3Client().ListObjectsAsync(request);

            return model;
        }

        /// <summary>
        /// Takes the full object key, not a name relative to the documents folder as DeleteDocument
        /// does. It copies the response stream in 16 KB chunks into memory and returns the bytes,
        /// or null if the response carries no stream.
        /// </summary>
        public async Task<byte[]> DownloadDocument(string filepath)
        {
            string bucket = "ixmenex";
            byte[] data = null;
            var request = new GetObjectRequest()
            {
                BucketName = bucket,
                Key = filepath
            };
            using (GetObjectResponse response = await _aWSConfiguration.GetS3Client().GetObjectAsync(request))
            {
                Stream responseStream = response.ResponseStream;
                if (response.ResponseStream != null)
                {
                    byte[] buffer = new byte[16 * 1024];
                    using (MemoryStream ms = new MemoryStream())
                    {
                        int read;
                        // Read returns 0 only at the end of the stream, which ends the loop. A
                        // chunk may be shorter than the buffer, so only the bytes actually read
                        // are written.
                        while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, read);
                        }
                        data = ms.ToArray();
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// filePath is the file name inside the customer's documents folder, so "a.pdf" for
        /// customer "c1" deletes "c1/documents/a.pdf".
        /// </summary>
        public async Task<Customer> DeleteDocument(Customer model, string filePath)
        {
            string bucketName = "ixmenex";

            var request = new DeleteObjectRequest()
            {
                BucketName = bucketName,
                Key = $"{model.Id}/documents/{filePath}"
            };

            await _aWSConfiguration.GetS3Client().DeleteObjectAsync(request);

            return model;
        }

        /// <summary>
        /// Reads the stored item and overwrites the attributes the model supplies. Attributes the
        /// model leaves null keep their stored values, and so does a nested object the model leaves
        /// null.
        /// </summary>
        public async Task<Customer> UpdateAsync(Customer model)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");
            Document item = await table.GetItemAsync(model.Id);
            JObject jObj = JObject.FromObject(model);
            // The nested objects are written as the maps CreateAsync writes, the card without its
            // security code and with its number masked.
            if (jObj["CardDetails"] is JObject card)
            {
                card.Remove("Cvv");
                card["Number"] = MaskedCardNumber(model.CardDetails.Number);
            }
            // Each nested object is turned into a map of string fields, then removed from jObj in
            // every case. Without that removal, the flat string conversion below would meet an
            // object value.
            foreach (var nested in new[] { "ShippingAddress", "CardDetails" })
            {
                if (jObj[nested] is JObject fields)
                {
                    Document map = new Document();
                    foreach (var field in fields.ToObject<Dictionary<string, string>>())
                    {
                        map.Add(field.Key, field.Value);
                    }
                    item[nested] = map;
                }
                jObj.Remove(nested);
            }
            // Every remaining top-level property is written as a string. A null value is skipped,
            // so it never erases the stored attribute.
            var attributes = jObj.ToObject<Dictionary<string, string>>();
            foreach (var key in attributes.Keys)
            {
                if (attributes[key] != null)
                {
                    item[key] = attributes[key];
                }
            }

            var config = new UpdateItemOperationConfig
            {
                ReturnValues = ReturnValues.UpdatedNewAttributes
            };
            
            // The whole merged document is sent, so it carries the stored attributes as well as
            // the changed ones.
            await table.UpdateItemAsync(item, config);
            return model;
        }

        /// <summary>
        /// Returns null when no item has this key. Each attribute sits in its own try, so an absent
        /// or unconvertible attribute leaves that property at its default instead of failing the
        /// whole read.
        /// </summary>
        public async Task<Customer> FindByID(string id)
        {
            ITable table = Table.LoadTable(base._aWSConfiguration.GetAmazonDynamoDBClient(), "User");
            Document item = await table.GetItemAsync(id);
            if (item == null)
            {
                return null;
            }
            Customer customer = new Customer();

            // Id and UserType are read outside any try, so an exception from either reaches the
            // caller.
            if (item["Id"] != null)
            {
                customer.Id = (string)item["Id"];
            }
            try
            {
                if (item["FullName"] != null)
                {
                    customer.FullName = (string)item["FullName"];
                }
            }
            catch(Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["HouseNumber"] != null)
                {
                    customer.HouseNumber = (string)item["HouseNumber"];
                }
            }
            catch(Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["Street"] != null)
                {
                    customer.Street = (string)item["Street"];
                }
            }
            catch(Exception e)
            {

            }
            try
            {
                if (item["LocalGovernmentArea"] != null)
                {
                    customer.LocalGovernmentArea = (string)item["LocalGovernmentArea"];
                }
            }
            catch(Exception e)
            {
            }
            try
            {
                if (item["City"] != null)
                {
                    customer.City = (string)item["City"];
                }
            }
            catch(Exception e)
            {

            }
            try
            {
                if (item["AreaCode"] != null)
                {
                    customer.AreaCode = (string)item["AreaCode"];
                }
            }
            catch(Exception e)
            {

            }
            try
            {
                if (item["State"] != null)
                {
                    customer.State = (string)item["State"];
                }
            }
            catch (Exception e)
            {

            }
            try { 
                if (item["Country"] != null)
                {
                    customer.Country = (string)item["Country"];
                }
            }
            catch(Exception e)
            {

            }
            try
            {
                if (item["FirstName"] != null)
                {
                    customer.FirstName = (string)item["FirstName"];
                }
            }
            catch(Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["LastName"] != null)
                {
                    customer.LastName = (string)item["LastName"];
                }
            }
            catch(Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["PhoneNumber"] != null)
                {
                    customer.PhoneNumber = (string)item["PhoneNumber"];
                }
            }
            catch(Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["Password"] != null)
                {
                    customer.Password = (string)item["Password"];
                }
            }
            catch(Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["EmailAddress"] != null)
                {
                    customer.EmailAddress = (string)item["EmailAddress"];
                }
            }
            catch(Exception e)
            {
                //Empty on Purpose
            }
            if (item["UserType"] != null)
            {
                customer.UserType = (UserTypes)Enum.Parse(typeof(UserTypes), (string)item["UserType"]);
            }
            try
            {
                if (item["CustomerType"] != null)
                {
                    customer.CustomerType = (CustomerType)Enum.Parse(typeof(CustomerType), (string)item["CustomerType"]);
                }
            }
            catch (Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["ShippingAddress"] != null)
                {
                    // The nested map is turned into JSON and then into the model type, so it holds
                    // whatever fields CreateAsync or UpdateAsync wrote.
                    customer.ShippingAddress = JsonConvert.DeserializeObject<Address>(item["ShippingAddress"].AsDocument().ToJson());
                }
            }
            catch (Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["CardDetails"] != null)
                {
                    customer.CardDetails = JsonConvert.DeserializeObject<CardDetails>(item["CardDetails"].AsDocument().ToJson());
                }
            }
            catch (Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                // CreateAsync stores the "o" format; UpdateAsync the string JObject makes of the date.
                if (item["CreationDateTime"] != null)
                {
                    customer.CreationDateTime = DateTimeOffset.ParseExact((string)item["CreationDateTime"], new[] { "o", "MM/dd/yyyy HH:mm:ss zzz" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                }
            }
            catch (Exception e)
            {
                //Empty on Purpose
            }
            try
            {
                if (item["ProfilePhoto"] != null)
                {
                    customer.ProfilePhoto = (string)item["ProfilePhoto"];
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return customer;
        }

        /// <summary>
        /// AllOldAttributes makes the call return the deleted item, so the result is true only when
        /// an item with this key existed and was removed.
        /// </summary>
        public async Task<bool> DeleteAsync(Guid id)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");
            var old = await table.DeleteItemAsync(id.ToString(), new DeleteItemOperationConfig { ReturnValues = ReturnValues.AllOldAttributes });
            return old?.Count > 0;
        }

        /// <summary>
        /// Scans with an equality filter on Id, then reloads each match through FindByID, which
        /// costs a second read per item.
        /// </summary>
        public async Task<IEnumerable<Customer>> GetAllAsync(string id)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");
            var filter = new ScanFilter();
            filter.AddCondition("Id", ScanOperator.Equal, id);
            var customers = new List<Customer>();
            foreach (var item in await table.Scan(filter).GetRemainingAsync())
            {
                customers.Add(await FindByID((string)item["Id"]));
            }
            return customers;
        }

        /// <summary>
        /// The card number as stored: every character but the last four masked.
        /// </summary>
        static string MaskedCardNumber(string number)
        {
            // Null and numbers of four or fewer characters come back unchanged. "123456" becomes
            // "**3456".
            return number == null || number.Length <= 4 ? number : new string('*', number.Length - 4) + number.Substring(number.Length - 4);
        }

        public void Dispose()
        {
        }
    }
}
