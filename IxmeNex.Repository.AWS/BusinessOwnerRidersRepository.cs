/*
 * Keeps each business owner's riders as one item in the DynamoDB "BusinessOwnerDrivers" table,
 * keyed by the owner Id. The item's RiderDetailsList is a list of maps holding six rider
 * attributes. CreateAsync writes the item afresh from the model, and UpdateAsync fetches it and
 * appends riders whose RiderId is not stored yet. FindByID rebuilds the model and returns an empty
 * one when no item exists. DownloadDocument reads a whole S3 object by key, but unlike the owner
 * repository's version it lets S3 errors reach the caller.
 */
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.S3.Model;
using IxteNex.Repository;
using IxteNex.Users;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IxmeNex.Repository.AWS
{
    public class BusinessOwnerRidersRepository : IBusinessOwnerRidersRepository
    {
        /// <summary>
        /// Only CreateAsync assigns this field, on each call; UpdateAsync and FindByID load their
        /// own local table.
        /// </summary>
        protected ITable table;

        private IAWSConfiguration _aWSConfiguration;

        public BusinessOwnerRidersRepository(IAWSConfiguration aWSConfiguration)
        {
            _aWSConfiguration = aWSConfiguration ?? throw new ArgumentNullException(nameof(aWSConfiguration));
        }
        public async Task<BusinessOwnerDrivers> CreateAsync(BusinessOwnerDrivers model)
        {
            table = Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "BusinessOwnerDrivers");

            var document = new Amazon.DynamoDBv2.DocumentModel.Document();

            var docList = new Amazon.DynamoDBv2.DocumentModel.DynamoDBList();

            document["Id"] = model.Id;
            // A null RiderDetailsList yields an item that holds only Id.
            if (model.RiderDetailsList != null)
            {
                foreach (var riderDetail in model.RiderDetailsList)
                {
                    var riderDocument = new Amazon.DynamoDBv2.DocumentModel.Document();
                    riderDocument.Add("RiderActive", riderDetail.RiderActive);
                    riderDocument.Add("RiderId", riderDetail.RiderId);
                    riderDocument.Add("RiderPhone", riderDetail.RiderPhone);
                    riderDocument.Add("RiderPhoto", riderDetail.RiderPhoto);
                    riderDocument.Add("RiderFirstName", riderDetail.RiderFirstName);
                    riderDocument.Add("RiderLastName", riderDetail.RiderLastName);
                    docList.Add(riderDocument);
                }

                document.Add("RiderDetailsList", docList);
            }

            var config = new PutItemOperationConfig { ReturnValues = Amazon.DynamoDBv2.DocumentModel.ReturnValues.AllOldAttributes };
            // The put replaces any stored item for this Id, so riders stored earlier but absent
            // from the model are dropped. No RiderId check is made here, so duplicates in the
            // model are all written.
            await this.table.PutItemAsync(document, config);

            return model;
        }
        public async Task<BusinessOwnerDrivers> UpdateAsync(BusinessOwnerDrivers model)
        {
            ITable table = Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "BusinessOwnerDrivers");

            var document = await table.GetItemAsync(model.Id);
            // An item without a list gets an empty one, so the appends below have a list to add
            // to.
            if (!document.ContainsKey("RiderDetailsList"))
                document["RiderDetailsList"] = new Amazon.DynamoDBv2.DocumentModel.DynamoDBList();

            // The model may hold the stored riders too: only a rider not listed yet is added.
            foreach (var item in model.RiderDetailsList)
            {
                // Every rider property becomes a string attribute here, while CreateAsync adds the
                // values with their own types.
                Dictionary<string, string> jsonDict = JObject.FromObject(item).ToObject<Dictionary<string, string>>();
                var riderDocument = new Amazon.DynamoDBv2.DocumentModel.Document();
                foreach (var key in jsonDict.Keys)
                {
                    riderDocument.Add(key, jsonDict[key]);
                }

                // The check runs against the live list, which grows as riders are added. With
                // stored A and B and model A, B, C, C, only one C is appended. A stored entry
                // without a RiderId never matches. Stored riders are never changed or removed
                // here.
                if (!document["RiderDetailsList"].AsListOfDocument().Any(stored => stored.ContainsKey("RiderId") && (string)stored["RiderId"] == item.RiderId))
                    document["RiderDetailsList"].AsDynamoDBList().Add(riderDocument);
            }
            var config = new UpdateItemOperationConfig { ReturnValues = Amazon.DynamoDBv2.DocumentModel.ReturnValues.AllNewAttributes };

            await table.UpdateItemAsync(document, config);

            return model;
        }

        public async Task<BusinessOwnerDrivers> FindByID(string id)
        {
            ITable table = Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "BusinessOwnerDrivers");

            var doc = await table.GetItemAsync(id);

            BusinessOwnerDrivers modelObj = new BusinessOwnerDrivers();

            // An owner who has registered no rider yet has no item.
            if (doc == null)
                return modelObj;

            if (doc["Id"] != null)
                modelObj.Id = doc["Id"];

            // Reading a missing rider attribute throws, and the catch then leaves RiderDetailsList
            // unset. No partial list is kept, because the list is assigned only after every rider
            // has converted.
            try
            {
                if (doc["RiderDetailsList"] != null)
                {
                    List<RiderDetails> riderDetails = new List<RiderDetails>();

                    foreach (var riderDocument in doc["RiderDetailsList"].AsListOfDocument())
                    {
                        var riderDetail = new RiderDetails()
                        {
                            RiderActive = riderDocument["RiderActive"],
                            RiderId = riderDocument["RiderId"],
                            RiderPhoto = riderDocument["RiderPhoto"],
                            RiderFirstName = riderDocument["RiderFirstName"],
                            RiderLastName = riderDocument["RiderLastName"],
                            RiderPhone = riderDocument["RiderPhone"]
                        };
                        riderDetails.Add(riderDetail);
                    }
                    modelObj.RiderDetailsList = riderDetails;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return modelObj;
        }

        public async Task<byte[]> DownloadDocument(string filepath)
        {
            string existingBucketName = "ixmenex"; //bucketing by business owner

            byte[] data = null;

            var request = new GetObjectRequest()
            {
                BucketName = existingBucketName,
                Key = filepath,
            };
            // There is no try here, so a missing key or any other S3 error reaches the caller.
            // Null comes back only when the response has no stream.
            using (var response = await _aWSConfiguration.GetS3Client().GetObjectAsync(request))
            {
                Stream webStream = response.ResponseStream;
                if (response.ResponseStream != null)
                {
                    // The body is copied in 16 KB chunks until Read returns 0, so the whole object
                    // is held in memory.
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
    }
}
