/*
 * Keeps promotions as items of the DynamoDB table "Adverts" and manages their files in S3 under a
 * folder named from the lowercased PromoName followed by "/documents". CreateAsync writes the
 * item, UpdateAsync lays the model's non-null values over the stored item, and FindByID reads each
 * known attribute back as text. UploadDocuments, FetchDocumentList and DeleteDocument build their
 * keys from that same folder prefix, so a file uploaded for a promotion is deleted by passing its
 * file name. DownloadDocument, by contrast, takes a full key. Clients come from the injected
 * configuration.
 */
using IxteNex.Promotion;
using IxteNex.Repository;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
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
    public partial class PromotionsRepository : IPromotionsRepository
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
        /// Initializes a new instance of the <see cref="PromotionsRepository"/> class.
        /// </summary>
        /// <param name="aWSConfiguration">The a w s configuration.</param>
        /// <exception cref="ArgumentNullException">aWSConfiguration</exception>
        public PromotionsRepository(IAWSConfiguration aWSConfiguration)
        {
            // Every method gets its DynamoDB or S3 client from this configuration, so a null one
            // is refused here.
            _aWSConfiguration = aWSConfiguration ?? throw new ArgumentNullException(nameof(aWSConfiguration));
        }
        
        /// <summary>
        /// Uploads the documents.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="documents">The set of documents.</param>
        /// <returns></returns>
        public async Task<Promotions> UploadDocuments(Promotions model, IEnumerable<string> documents)
        {
            // Files are uploaded one after another, each under its file name alone: PromoName
            // "Summer" and the path "files/a.pdf" give the key "summer/documents/a.pdf". Two paths
            // with the same file name therefore write the same key, and the later upload
            // overwrites the earlier. PromoName must be non-null for ToLower.
            var bucket = "ixmenex";
            var folderName = model.PromoName.ToLower();
            var folderPath = folderName + "/documents";
            foreach (string item in documents)
            {
                PutObjectRequest request = new PutObjectRequest
                {
                    BucketName = bucket,
                    Key = folderPath + "/" + Path.GetFileName(item),
                    FilePath = item ?? "",
                };

                await _aWSConfiguration.GetS3Client().PutObjectAsync(request);
            }

            return model;
        }

        /// <summary>
        /// Fetches a list of the document.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public async Task<Promotions> FetchDocumentList(Promotions model)
        {
            var bucket = "ixmenex";
            var folderName = model.PromoName.ToLower();
            // The trailing slash limits the listing to keys inside that folder, so
            // "summer/documents/" does not match "summer/documents-old/x.pdf". The model is
            // returned as it was passed in.
            var folderPath = folderName + "/documents/";
            var request = new ListObjectsRequest
            {
                BucketName = bucket,
                Prefix = folderPath
            };

            await _aWSConfiguration.GetS3Client().ListObjectsAsync(request);

            return model;
        }

        /// <summary>
        /// Download S3 document as a byte array
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        /// <returns></returns>
        public async Task<byte[]> DownloadDocument(string filepath)
        {
            // The whole object at the given full key is copied into memory in 16384-byte chunks
            // until Read returns 0; null comes back when the response has no stream.
            var bucket = "ixmenex";
            byte[] data = null;
            var request = new GetObjectRequest
            {
                BucketName = bucket,
                Key = filepath
            };

            using (var response = await _aWSConfiguration.GetS3Client().GetObjectAsync(request))
            {
                Stream responseStream = response.ResponseStream;
                if (response.ResponseStream != null)
                {
                    byte[] buffer = new byte[16 * 1024];

                    using (MemoryStream ms = new MemoryStream())
                    {
                        int read;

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
        /// Deletes the document.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public async Task<Promotions> DeleteDocument(Promotions model, string filePath)
        {
            var bucket = "ixmenex";
            var folderName = model.PromoName.ToLower();
            // filePath is appended to the folder as given, so "a.pdf" under PromoName "Summer"
            // deletes "summer/documents/a.pdf", the key UploadDocuments uses for that file name.
            var folderPath = folderName + "/documents/";
            var request = new DeleteObjectRequest
            {
                BucketName = bucket,
                Key = folderPath + filePath
            };
            await _aWSConfiguration.GetS3Client().DeleteObjectAsync(request);

            return model;
        }

        /// <summary>
        /// Creates the promotion.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public async Task<Promotions> CreateAsync(Promotions model)
        {
            // Id, Banner and PromoLink are always written, but a null is not stored. The other
            // fields are written only when they are not null.
            table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Adverts");
            // CreationDateTime and PromoExpiryDate are stored in the string form that FindByID
            // reads back with a string cast.
            var doc = new Document
            {
                ["Id"] = model.Id,
                ["Banner"] = model.Banner,
                ["PromoLink"] = model.PromoLink,
            };
            if (model.PromoCode != null)
            {
                doc["PromoCode"] = model.PromoCode;
            }
            if (model.PromoName != null)
            {
                doc["PromoName"] = model.PromoName;
            }
            if (model.PromoDiscount != null)
            {
                doc["PromoDiscount"] = model.PromoDiscount;
            }
            if (model.CreationDateTime != null)
            {
                doc["CreationDateTime"] = model.CreationDateTime;
            }
            if (model.PromoExpiryDate != null)
            {
                doc["PromoExpiryDate"] = model.PromoExpiryDate;
            }

            var config = new PutItemOperationConfig
            {
                ReturnValues = ReturnValues.AllOldAttributes
            };
            // Put replaces any item with the same Id as a whole, so fields left null here are
            // dropped from an existing item; the old attributes requested are not read.
            await table.PutItemAsync(doc, config);
            return model;
        }

        /// <summary>
        /// Updates the promotion.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>
        /// Promotion
        /// </returns>
        public async Task<Promotions> UpdateAsync(Promotions model)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Adverts");

            // The item must exist, since a null document from GetItemAsync would make the
            // assignments below throw.
            Document document = await table.GetItemAsync(model.Id);
            // The model is serialised with Json.NET and read back as string pairs. Each non-null
            // value overwrites the attribute named after its JSON property, while null values
            // leave the stored attribute unchanged. A model with only Id and PromoCode set
            // therefore changes PromoCode alone, with Id rewritten to the same value.
            var dictionary = JObject.FromObject(model).ToObject<Dictionary<string, string>>();

            foreach (string key in dictionary.Keys)
            {
                if (dictionary[key] != null)
                {
                    document[key] = dictionary[key];
                }
            }

            var config = new UpdateItemOperationConfig
            {
                ReturnValues = ReturnValues.AllNewAttributes
            };
            // The new attributes requested are not read; the caller gets back the model as it was
            // passed in.
            await table.UpdateItemAsync(document, config);
            return model;
        }

        /// <summary>
        /// Finds the  by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Promotion as the response to find command</returns>
        public async Task<Promotions> FindByID(string id)
        {
            var table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "Adverts");
            // Returns null when no item has the id; otherwise each attribute is copied only when
            // the item contains it, so absent ones stay unset.
            var document = await table.GetItemAsync(id);
            if (document == null)
            {
                return null;
            }

            Promotions model = new Promotions();

            if (document["Id"] != null)
            {
                model.Id = (string)document["Id"];
            }

            if (document.ContainsKey("Banner"))
            {
                model.Banner = (string)document["Banner"];
            }

            if (document.ContainsKey("PromoCode"))
            {
                model.PromoCode = (string)document["PromoCode"];
            }

            if (document.ContainsKey("PromoDiscount"))
            {
                model.PromoDiscount = (string)document["PromoDiscount"];
            }

            if (document.ContainsKey("PromoLink"))
            {
                model.PromoLink = (string)document["PromoLink"];
            }

            if (document.ContainsKey("PromoName"))
            {
                model.PromoName = (string)document["PromoName"];
            }

            if (document.ContainsKey("CreationDateTime"))
            {
                model.CreationDateTime = (string)document["CreationDateTime"];
            }

            if (document.ContainsKey("PromoExpiryDate"))
            {
                model.PromoExpiryDate = (string)document["PromoExpiryDate"];
            }

            return model;
        }
    }
}
