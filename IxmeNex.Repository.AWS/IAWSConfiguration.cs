using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.S3;

namespace IxmeNex.Repository.AWS
{
    /// <summary>
    /// Hands out the DynamoDB and S3 clients the repositories share.
    /// </summary>
    public interface IAWSConfiguration
    {
        AmazonDynamoDBClient GetAmazonDynamoDBClient();
        DynamoDBContext GetDBContext();
        IAmazonS3 GetS3Client();
    }
}
