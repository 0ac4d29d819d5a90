/*
 * Keeps rider accounts as items of the DynamoDB "User" table and rider files as S3 objects.
 * CreateAsync builds the item through the base CreateUser, which also loads the table into the
 * inherited field that PutItemAsync then uses. UpdateAsync and FindByID load the table themselves
 * and reach the item by its Id.
 */
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.S3.Model;
using IxteNex.Repository;
using IxteNex.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace IxmeNex.Repository.AWS
{
    /// <summary>
    /// Riders share the "User" table with the other accounts; their documents sit in the owner's folder of bucket "ixmenex".
    /// </summary>
    public class RiderRepository : UserRepository, IRiderRepository
    {
        public RiderRepository(IAWSConfiguration aWSConfiguration) : base(aWSConfiguration) { }

        public async Task<Rider> UploadDocuments(Rider model, IEnumerable<string> documents)
        {
            string existingBucketName = "ixmenex"; //bucketing by business owner

            // Keys are built as the lower-case owner, then "documents", then the file name. For
            // example, Owner "Acme" with "/tmp/licence.jpg" gives "acme/documents/licence.jpg",
            // and uploading the same name again replaces the stored object.
            string folderPath = model.Owner.ToLower() + "/documents";

            foreach (var document in documents)
            {
                var request = new PutObjectRequest
                {
                    BucketName = existingBucketName,
                    Key = $"{folderPath}/{Path.GetFileName(document)}",
                    FilePath = document ?? ""
                };
                // Puts run one at a time; a failing put throws, leaving earlier files stored and
                // later ones unsent.
                await base._aWSConfiguration.GetS3Client().PutObjectAsync(request);
            }

            return model;
        }

        public async Task<byte[]> DownloadDocument(string filepath)
        {
            var request = new GetObjectRequest()
            {
                BucketName = "ixmenex",
                Key = filepath,
            };

            // Takes the full object key, as UploadDocuments builds it, and reads the whole body
            // into memory before returning it.
            using (var response = await base._aWSConfiguration.GetS3Client().GetObjectAsync(request))
            using (MemoryStream ms = new MemoryStream())
            {
                await response.ResponseStream.CopyToAsync(ms);
                return ms.ToArray();
            }
        }

        public async Task<Rider> CreateAsync(Rider model)
        {
            // Must come first: it sets this.table, which PutItemAsync below uses.
            var user = this.CreateUser(model);

            user["Id"] = model.Id;
            user["UserType"] = model.UserType.ToString();
            foreach (var pair in JObject.FromObject(model).ToObject<Dictionary<string, string>>())
            {
                // Keys already present win, so CreateUser's values, Id and UserType are never
                // replaced by the serialized model's values.
                if (pair.Value != null && !user.ContainsKey(pair.Key))
                    user[pair.Key] = pair.Value;
            }

            await this.table.PutItemAsync(user);

            return model;
        }

        public async Task<Rider> UpdateAsync(Rider model)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");

            // The item must already exist; attributes the model leaves out stay as stored when the
            // document is written back.
            Document doc = await table.GetItemAsync(model.Id);

            // Only what the caller set is written: the pages send a rider holding just the fields
            // they change.
            var setOnly = JsonSerializer.Create(new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });
            // As a result, this method can never write a field whose value is its type's default,
            // such as 0 or false.
            Dictionary<string, string> jsonDict = JObject.FromObject(model, setOnly).ToObject<Dictionary<string, string>>();

            foreach (var key in jsonDict.Keys)
            {
                if (jsonDict[key] != null)
                    doc[key] = jsonDict[key];
            }

            await table.UpdateItemAsync(doc);

            return model;
        }

        public async Task<Rider> FindByID(string id)
        {
            ITable table = Table.LoadTable(_aWSConfiguration.GetAmazonDynamoDBClient(), "User");

            var doc = await table.GetItemAsync(id);

            return JsonConvert.DeserializeObject<Rider>(doc.ToJson());
        }
    }
}
