/*
 * Stores and reads delivery orders as items of the DynamoDB table "Order", and fetches stored
 * files from S3. CreateAsync turns an Order into a Document, with the sender as a nested map, the
 * receivers as a list of maps and the rider as a map holding only its id. FindByID reverses that
 * mapping field by field. FetchAsync finds a customer's order ids through the "Order-Index" index
 * and rebuilds each order with FindByID. UpdateAsync and UpdateItemConditionallyAsync rewrite
 * selected attributes of an existing item. Every method gets its clients from the injected
 * configuration; only CreateAsync keeps the table it loads in the shared field, while the others
 * load their own.
 */
using IxteNex.Delivery;
using IxteNex.Orders;
using IxteNex.Repository;
using IxteNex.Users;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace IxmeNex.Repository.AWS
{
    public partial class OrderRepository : IOrderRepository
    {
        /// <summary>
        /// The Dynamodb table.
        /// </summary>
        protected ITable table;

        /// <summary>
        /// The aws configuration
        /// </summary>
        protected IAWSConfiguration _aWSConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderRepository"/> class.
        /// </summary>
        /// <param name="aWSConfiguration">The a w s configuration.</param>
        /// <exception cref="ArgumentNullException">aWSConfiguration</exception>
        public OrderRepository(IAWSConfiguration aWSConfiguration)
        {
            // The configuration is the only source of the DynamoDB and S3 clients, so a null one
            // is refused at construction instead of failing on the first call.
            _aWSConfiguration = aWSConfiguration ?? throw new ArgumentNullException(nameof(aWSConfiguration));
        }

        /// <summary>
        /// Creates the order request
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public async Task<Order> CreateAsync(Order model)
        {
            table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Order");
            // BarcodeId and OrderNumber are always written. Dates are stored as round-trip ("o")
            // text, which FindByID parses back.
            var doc = new Document
            {
                ["BarcodeId"] = model.BarcodeId,
                ["OrderNumber"] = model.OrderNumber.ToString(),
                ["CreationDateTime"] = model.CreationDateTime != null ? model.CreationDateTime.ToString("o") : "",
                ["CompletionDateTime"] = model.CompletionDateTime != null ? model.CompletionDateTime.ToString("o") : ""
            };
            // The optional attributes below are added only when non-null, so a null field leaves
            // no attribute at all on the item, and FindByID then leaves that property unset.
            if (model.DeliveryType != null)
            {
                doc["DeliveryType"] = model.DeliveryType;
            }
            // An empty Guid gets a new one, so the item always has its key.
            if (model.Id == Guid.Empty)
            {
                model.Id = Guid.NewGuid();
            }
            if (model.Id != Guid.Empty)
            {
                doc["Id"] = model.Id.ToString();
            }
            if (model.Rating != null)
            {
                doc["Rating"] = model.Rating;
            }
            if (model.ReferralCode != null)
            {
                doc["ReferralCode"] = model.ReferralCode;
            }
            if (model.Review != null)
            {
                doc["Review"] = model.Review;
            }
            if (model.SendingMode != null)
            {
                doc["SendingMode"] = model.SendingMode;
            }
            if (model.ServiceCharge != null)
            {
                doc["ServiceCharge"] = model.ServiceCharge;
            }
            if (model.Instructions != null)
            {
                doc["Instructions"] = model.Instructions;
            }
            if (model.Status != null)
            {
                // Status is stored by its enum name, which FindByID turns back into a
                // DeliveryStatus with Enum.Parse.
                doc["Status"] = model.Status.ToString();
            }
            if (model.CustomerId != null)
            {
                doc["CustomerId"] = model.CustomerId;
            }
            // The sender is nested as a map.
            if (model.SenderInfo != null)
            {
                Document sender = new Document();
                sender.Add("Latitude", model.SenderInfo.Latitude);
                sender.Add("Longitude", model.SenderInfo.Longitude);
                sender.Add("Name", model.SenderInfo.Name);
                sender.Add("PhoneNumber", model.SenderInfo.PhoneNumber);
                sender.Add("Street", model.SenderInfo.Street);
                sender.Add("LandmarkOrHouseDetails", model.SenderInfo.LandmarkOrHouseDetails);
                sender.Add("BarcodeId", model.SenderInfo.BarcodeId);
                sender.Add("ItemDescription", model.SenderInfo.ItemDescription);
                doc.Add("SenderInfo", sender);
            }
            if (model.ReceiverInfo != null)
            {
                // Receivers keep their order in the list, and FindByID reads them back in that
                // same order; an empty ReceiverInfo still writes an empty list attribute.
                DynamoDBList receivers = new DynamoDBList();
                foreach (DeliveryInfo deliveryInfo in model.ReceiverInfo)
                {
                    Document receiver = new Document();
                    receiver.Add("Name", deliveryInfo.Name);
                    receiver.Add("PhoneNumber", deliveryInfo.PhoneNumber);
                    receiver.Add("Street", deliveryInfo.Street);
                    receiver.Add("LandmarkOrHouseDetails", deliveryInfo.LandmarkOrHouseDetails);
                    receiver.Add("Latitude", deliveryInfo.Latitude);
                    receiver.Add("Longitude", deliveryInfo.Longitude);
                    receiver.Add("BarcodeId", deliveryInfo.BarcodeId);
                    receiver.Add("ItemDescription", deliveryInfo.ItemDescription);
                    receivers.Add(receiver);
                }
                doc.Add("ReceiverInfoList", receivers);
            }
            if (model.RiderInfo != null)
            {
                Document rider = new Document();
                // Only the rider's id is kept, under the name RiderId, and FindByID rebuilds a
                // Rider from just that id.
                rider.Add("RiderId", model.RiderInfo.Id);
                doc.Add("RiderInfo", rider);
            }

            // Put replaces any existing item with the same Id as a whole, so attributes missing
            // from doc disappear from that item. The old attributes requested here are not read,
            // and the caller gets back the model, including any Id generated above.
            var config = new PutItemOperationConfig
            {
                ReturnValues = ReturnValues.AllOldAttributes
            };
            await table.PutItemAsync(doc, config);
            return model;
        }

        /// <summary>
        /// Download S3 document as a byte array
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        /// <returns></returns>
        public async Task<byte[]> DownloadDocument(string filepath)
        {
            // Reads the whole object stored under filepath in the fixed bucket into memory and
            // returns it as one array, or null when the response carries no stream.
            var bucket = "ixmenex";
            byte[] data = null;
            var request = new GetObjectRequest
            {
                BucketName = bucket,
                Key = filepath
            };

            // Disposing the response also releases its stream, once the copy below has finished.
            using (var response = await _aWSConfiguration.GetS3Client().GetObjectAsync(request))
            {
                Stream responseStream = response.ResponseStream;
                if (response.ResponseStream != null)
                {
                    // The stream is copied in 16 KiB (16384-byte) chunks until Read returns 0; for
                    // example, a 40,000-byte object could come in as reads of 16384, 16384 and
                    // 7232 bytes, followed by a final 0.
                    byte[] buffer = new byte[16 * 1024];

                    using (MemoryStream ms = new MemoryStream())
                    {
                        int read;

                        while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, read);
                        }

                        // ToArray copies the buffered bytes into an array exactly as long as the
                        // data read.
                        data = ms.ToArray();
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Updates the order Async resource.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>
        /// Order
        /// </returns>
        public async Task<Order> UpdateAsync(Order model)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Order");

            // Reads the stored item by the order's Guid. Any exception in the block below is
            // written to the console and passed on, so nothing is written.
            Document document = await table.GetItemAsync(model.Id);
            // GetItemAsync returns null when no item has that key, and the first assignment below
            // then throws, so this update needs an existing item.
            try
            {

                // CompletionDateTime and Status are always overwritten, in the same "o" text and
                // enum-name forms that CreateAsync writes and FindByID reads.
                document["CompletionDateTime"] = model.CompletionDateTime.ToString("o");
                document["Status"] = model.Status.ToString();
                // Each receiver is flattened through JSON into string pairs; the stored
                // "ReceiverInfoList" is replaced by the model's receivers.
                document["ReceiverInfoList"] = new DynamoDBList();
                // ReceiverInfo must be non-null here: a null list throws in this loop, and the
                // catch logs the exception and rethrows it.
                foreach (DeliveryInfo deliveryInfo in model.ReceiverInfo)
                {
                    // Json.NET serialises the receiver and reads it back as string pairs, so each
                    // serialised property becomes an attribute named as in the JSON and holds its
                    // value as text.
                    var dictionary = JObject.FromObject(deliveryInfo).ToObject<Dictionary<string, string>>();
                    Document doc = new Document();
                    foreach (string key in dictionary.Keys)
                    {
                        doc.Add(key, dictionary[key]);
                    }
                    // Each flattened receiver is appended to the empty list that was just put in
                    // place of the stored one.
                    document["ReceiverInfoList"].AsDynamoDBList().Add(doc);
                }
                // The rider is replaced only when an id is given.
                if (model.RiderInfo?.Id != null)
                {
                    var rider = new Document();
                    rider["RiderId"] = model.RiderInfo.Id;
                    document["RiderInfo"] = rider;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
            var config = new UpdateItemOperationConfig
            {
                ReturnValues = ReturnValues.AllNewAttributes
            };
            // UpdateItem sends the changed document for the item's key. The new attributes
            // requested are not read, and the caller gets back the model exactly as it was passed
            // in.
            await table.UpdateItemAsync(document, config);
            return model;
        }

        /// <summary>
        /// Finds the  by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Order as the response to find command</returns>
        public async Task<Order> FindByID(string id)
        {
            // Returns null when no item has the given id; otherwise an Order is built from
            // whichever attributes can be read.
            var table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Order");
            var document = await table.GetItemAsync(id);
            if (document == null)
            {
                return null;
            }

            Order model = new Order();

            if (document["Id"] != null)
            {
                // The Id was written as Guid text, which AsGuid parses back.
                model.Id = document["Id"].AsGuid();
            }

            // Each scalar attribute is read in its own try with an empty catch, so an attribute
            // that cannot be read or converted leaves only that property unset while the rest are
            // still filled.
            try
            {
                if (document["Instructions"] != null)
                {
                    model.Instructions = (string)document["Instructions"];
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                if (document["Rating"] != null)
                {
                    model.Rating = (string)document["Rating"];
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                if (document["Review"] != null)
                {
                    model.Review = (string)document["Review"];
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                if (document["ReferralCode"] != null)
                {
                    model.ReferralCode = (string)document["ReferralCode"];
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                if (document["Status"] != null)
                {
                    // A stored name that matches no DeliveryStatus member makes Enum.Parse throw,
                    // and Status stays unset.
                    model.Status = Enum.Parse<DeliveryStatus>((string)document["Status"]);
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                if (document["CustomerId"] != null)
                {
                    model.CustomerId = (string)document["CustomerId"];
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                if (document["BarcodeId"] != null)
                {
                    model.BarcodeId = (string)document["BarcodeId"];
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                // A delivery field left null is not stored, so each is read only when present.
                try
                {
                    // If SenderInfo cannot be read as a map, the exception is logged and the
                    // model's SenderInfo stays unset.
                    var sender = document["SenderInfo"].AsDocument();
                    DeliveryInfo deliveryInfo = new DeliveryInfo
                    {
                        PhoneNumber = Present(sender, "PhoneNumber"),
                        Street = Present(sender, "Street"),
                        BarcodeId = Present(sender, "BarcodeId"),
                        ItemDescription = Present(sender, "ItemDescription"),
                        Name = Present(sender, "Name"),
                        LandmarkOrHouseDetails = Present(sender, "LandmarkOrHouseDetails"),
                        Latitude = Present(sender, "Latitude"),
                        Longitude = Present(sender, "Longitude"),
                    };
                    model.SenderInfo = deliveryInfo;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                try
                {
                    if (document["ReceiverInfoList"] != null)
                    {
                        // Receivers are appended to model.ReceiverInfo in stored order; a failure
                        // partway through logs the exception and keeps the receivers already
                        // added.
                        foreach (Document doc in document["ReceiverInfoList"].AsListOfDocument())
                        {
                            DeliveryInfo deliveryInfo = new DeliveryInfo
                            {
                                PhoneNumber = Present(doc, "PhoneNumber"),
                                Street = Present(doc, "Street"),
                                BarcodeId = Present(doc, "BarcodeId"),
                                ItemDescription = Present(doc, "ItemDescription"),
                                Name = Present(doc, "Name"),
                                LandmarkOrHouseDetails = Present(doc, "LandmarkOrHouseDetails"),
                                Latitude = Present(doc, "Latitude"),
                                Longitude = Present(doc, "Longitude"),
                            };
                            model.ReceiverInfo.Add(deliveryInfo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                try
                {
                    if (document["RiderInfo"] != null)
                    {
                        //RiderInfo
                        var riderDocument = document["RiderInfo"].AsDocument();
                        // Only the id is restored here; no other Rider member is set.
                        Rider user = new Rider
                        {
                            Id = (string)riderDocument["RiderId"],
                        };
                        model.RiderInfo = user;
                    }
                }
                catch (Exception ex)
                {

                }
                try
                {
                    if (document["DeliveryType"] != null)
                    {
                        model.DeliveryType = (string)document["DeliveryType"];
                    }
                }
                catch (Exception ex)
                {

                }
                try
                {
                    if (document["OrderNumber"] != null)
                    {
                        // OrderNumber was written as text, so this cast has to convert it back to
                        // a long; if that fails, the empty catch leaves OrderNumber unset.
                        model.OrderNumber = (long)document["OrderNumber"];
                    }
                }
                catch (Exception ex)
                {

                }
                try
                {
                    if (document["SendingMode"] != null)
                    {
                        model.SendingMode = (string)document["SendingMode"];
                    }
                }
                catch (Exception ex)
                {

                }
                try
                {
                    if (document["ServiceCharge"] != null)
                    {
                        // ServiceCharge is cast to decimal; a stored value that cannot be
                        // converted leaves it unset.
                        model.ServiceCharge = (decimal)document["ServiceCharge"];
                    }
                }
                catch (Exception ex)
                {

                }
                try
                {

                    if (document["CompletionDateTime"] != null)
                    {
                        // The "o" pattern matches the layout CreateAsync writes, and AssumeLocal
                        // only matters for text without an offset. An empty string fails to parse
                        // and leaves the property unset.
                        model.CompletionDateTime = DateTimeOffset.ParseExact(document["CompletionDateTime"].AsString(), "o", null, System.Globalization.DateTimeStyles.AssumeLocal);
                    }
                }
                catch (Exception ex)
                {

                }
                try
                {

                    if (document["CreationDateTime"] != null)
                    {
                        model.CreationDateTime = DateTimeOffset.ParseExact(document["CreationDateTime"].AsString(), "o", null, System.Globalization.DateTimeStyles.AssumeLocal);
                    }
                }
                catch (Exception ex)
                {

                }
            }
            catch
            {

            }

            return model;
        }

        /// <summary>
        /// Updates the item conditionally.
        /// </summary>
        /// <param name="model">The model.</param>
        public async Task UpdateItemConditionallyAsync(Order model)
        {
            // Only Id and OrderNumber are set, so the update writes those two attributes and
            // leaves the others on the item as they are, and only while the service charge is 10.00.
            var document = new Document();
            document["Id"] = model.Id;
            document["OrderNumber"] = model.OrderNumber.ToString();

            var table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Order");

            var condition = new Expression()
            { ExpressionStatement = "ServiceCharge = :val" };
            // The condition compares against the number 10.00. When the stored ServiceCharge
            // differs or is missing, DynamoDB rejects the update and the SDK throws
            // ConditionalCheckFailedException, so nothing is written.
            condition.ExpressionAttributeValues[":val"] = 10.00;

            await table.UpdateItemAsync(document, new UpdateItemOperationConfig { ConditionalExpression = condition });
        }

        /// <summary>
        /// Queries the orders of the customer.
        /// </summary>
        /// <param name="customerId">The customer identifier.</param>
        public async Task<IEnumerable<Order>> FetchAsync(string customerId)
        {
            // Queries "Order-Index" with CustomerId as the key. A null customerId is sent as an
            // empty string.
            var table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Order");
            // CustomerId acts as the key of the "Order-Index" index, and GetRemainingAsync below
            // pages through every match before any order is rebuilt.
            var keyExpression = new Expression()
            { ExpressionStatement = "CustomerId = :val2" };
            keyExpression.ExpressionAttributeValues[":val2"] = customerId ?? "";

            var config = new QueryOperationConfig()
            { IndexName = "Order-Index", KeyExpression = keyExpression };
            var search = table.Query(config);

            Console.WriteLine("ScanAsync: printing query response");
            var orders = new List<Order>();
            foreach (Document doc in await search.GetRemainingAsync())
            {
                // Each match costs one more read through FindByID, so a customer with 5 orders
                // takes one query plus 5 item reads. An item removed between the query and its
                // read comes back as a null entry in the list.
                orders.Add(await FindByID((string)doc["Id"]));
            }
            return orders;
        }

        /// <summary>
        /// A delivery field as stored, or null where it was left out.
        /// </summary>
        static string Present(Document doc, string key) => doc.ContainsKey(key) ? (string)doc[key] : null;
    }
}
