/*
 * Stores earnings records in the DynamoDB "Earnings" table. Each record holds an Id, a business
 * name, an OwnerId and a list of detail maps, each with Earning and DateEarned. CreateAsync writes
 * a whole record, UpdateAsync merges new details into the stored list, FindByID turns an item back
 * into an Earnings object, and GetAllAsync collects every record for one owner. The document
 * methods of the interface throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Amazon.DynamoDBv2.DocumentModel;
using IxteNex.Monies;
using IxteNex.Repository;
using Newtonsoft.Json.Linq;

namespace IxmeNex.Repository.AWS
{
    public class EarningsRepository : IEarningsRepository 
    {
        /// <summary>
        /// Only CreateAsync assigns this field; the other methods load the table into a local of
        /// their own.
        /// </summary>
        protected ITable table;
        protected IAWSConfiguration _aWSConfiguration;

        public EarningsRepository(IAWSConfiguration aWSConfiguration)
        {
            // A null configuration fails at construction, so every method can call it without
            // checking.
            _aWSConfiguration = aWSConfiguration ?? throw new ArgumentNullException(nameof(aWSConfiguration));
        }

        public async Task<Earnings> CreateAsync(Earnings model)
        {
            
            table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Earnings");

            var document = new Document();
            var earningDetailsDocument = new DynamoDBList();

            document["Id"] = model.Id;
            document["BusinessRegisteredName"] = model.BusinessRegisteredName;
            document["OwnerId"] = model.OwnerId;

            // A null list leaves the attribute out of the item, while an empty list is stored as
            // an empty list.
            if (model.EarningDetailsList != null)
            {
                foreach (var earningDetail in model.EarningDetailsList)
                {
                    var earningDetailDocument = new Document();
                    earningDetailDocument.Add("Earning", earningDetail.Earning);
                    earningDetailDocument.Add("DateEarned", earningDetail.DateEarned);
                    earningDetailsDocument.Add(earningDetailDocument);
                }
                document.Add("EarningDetailsList", earningDetailsDocument);
            }

            var config = new PutItemOperationConfig
            {
                ReturnValues = ReturnValues.AllOldAttributes
            };

            await table.PutItemAsync(document, config);
            return model;
        }

        public async Task<Earnings> UpdateAsync(Earnings model)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Earnings");
            // With no stored item this starts a new one with an empty detail list, so an update of
            // an unknown Id creates the record.
            Document item = await table.GetItemAsync(model.Id) ?? new Document { ["Id"] = model.Id, ["EarningDetailsList"] = new DynamoDBList() };

            item["BusinessRegisteredName"] = model.BusinessRegisteredName;
            item["OwnerId"]  = model.OwnerId;
            if (!item.ContainsKey("EarningDetailsList"))
                item["EarningDetailsList"] = new DynamoDBList();

            // The model may hold the stored details too: only a detail not stored yet is added.
            foreach (var earningDetail in model.EarningDetailsList ?? new List<EarningDetails>())
            {
                JObject earningDetailJson = JObject.FromObject(earningDetail);
                // Every serialized property becomes a string field, so the stored map matches the
                // string values FindByID reads back.
                var earningDetailFields = earningDetailJson.ToObject<Dictionary<string, string>>();
                var earningDetailDocument = new Document();

                foreach (var key in earningDetailFields.Keys)
                {
                    earningDetailDocument.Add(key, earningDetailFields[key]);
                }
                // Compares the stored map's JSON with the detail's JSON field by field, so a
                // detail counts as stored only when every field is equal.
                if (!item["EarningDetailsList"].AsListOfDocument().Any(stored => JToken.DeepEquals(JObject.Parse(stored.ToJson()), earningDetailJson)))
                    item["EarningDetailsList"].AsDynamoDBList().Add(earningDetailDocument);
            }

            var config = new UpdateItemOperationConfig
            {
                ReturnValues = ReturnValues.UpdatedNewAttributes
            };

            await table.UpdateItemAsync(item, config);
            return model;
        }

        public async Task<Earnings> FindByID(string id)
        {
            var table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Earnings");

            var item = await table.GetItemAsync(id);

            Earnings earnings = new Earnings();

            var earningDetailsList = new List<EarningDetails>();

            if (item["BusinessRegisteredName"] != null)
            {
                earnings.BusinessRegisteredName = (string)item["BusinessRegisteredName"];
            }

            if (item["OwnerId"] != null)
            {
                earnings.OwnerId = (string)item["OwnerId"];
            }

            if (item["Id"] != null)
            {
                earnings.Id = (string)item["Id"];
            }
            
            // The detail list is read inside a try. If a detail fails to convert,
            // EarningDetailsList stays unset and the exception is written to the console.
            try
            {
                if (item["EarningDetailsList"] != null)
                {
                    foreach(var earningItem in item["EarningDetailsList"].AsListOfDocument())
                    {
                        var earning = new EarningDetails
                        {
                            Earning = (string)earningItem["Earning"],
                            DateEarned = (string)earningItem["DateEarned"]
                        };
                        earningDetailsList.Add(earning);
                    }
                    earnings.EarningDetailsList = earningDetailsList;
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }

            return earnings;
        }

        public async Task<bool> DeleteAsync(Guid id)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Earnings");
            var old = await table.DeleteItemAsync(id.ToString(), new DeleteItemOperationConfig { ReturnValues = ReturnValues.AllOldAttributes });
            return old?.Count > 0;
        }

        /// <summary>
        /// Unlike the customer version, this filters on OwnerId, so it returns every record of one
        /// owner, each reloaded through FindByID.
        /// </summary>
        public async Task<IEnumerable<Earnings>> GetAllAsync(string id)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Earnings");
            var filter = new ScanFilter();
            filter.AddCondition("OwnerId", ScanOperator.Equal, id);
            var earnings = new List<Earnings>();
            foreach (var item in await table.Scan(filter).GetRemainingAsync())
            {
                earnings.Add(await FindByID((string)item["Id"]));
            }
            return earnings;
        }

        public void Dispose()
        {
        }

        public Task<Earnings> UploadDocuments(Earnings model, IEnumerable<string> documents)
        {
            throw new NotImplementedException();
        }

        public Task<Earnings> FetchDocumentList(Earnings model)
        {
            throw new NotImplementedException();
        }

        public Task<byte[]> DownloadDocument(string filepath)
        {
            throw new NotImplementedException();
        }

        public Task<Earnings> DeleteDocument(Earnings model, string filePath)
        {
            throw new NotImplementedException();
        }
    }
}
