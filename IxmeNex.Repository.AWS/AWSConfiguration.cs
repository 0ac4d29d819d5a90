/*
 * Builds the DynamoDB and S3 clients that the repositories share, once per instance. The
 * constructor turns on SDK metric and response logging to System.Diagnostics and sets the default
 * region and clock-skew correction. It then creates both clients for the US East 2 region with the
 * credentials from AppConstants. The getters return those same instances, so every caller of one
 * configuration shares its clients and its DynamoDBContext.
 */
using Amazon;
using Amazon.Auth.AccessControlPolicy;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using Amazon.S3;
using IxmeNex.Repository.AWS.Constants;

namespace IxmeNex.Repository.AWS
{
    public class AWSConfiguration : IAWSConfiguration
    {
        private AmazonDynamoDBClient client;
        private DynamoDBContext context;
        private AmazonS3Client s3Client;

        public AWSConfiguration()
        {

            // AWSConfigs settings apply to the whole process, so each new instance sets them again
            // for every client in the process.
            Amazon.AWSConfigs.LoggingConfig.LogMetrics = true;
            Amazon.AWSConfigs.LoggingConfig.LogResponses = Amazon.ResponseLoggingOption.Always;
            Amazon.AWSConfigs.LoggingConfig.LogMetricsFormat = Amazon.LogMetricsFormatOption.JSON;
            Amazon.AWSConfigs.LoggingConfig.LogTo = Amazon.LoggingOptions.SystemDiagnostics;

            AWSConfigs.AWSRegion = "us-east-2";
            AWSConfigs.CorrectForClockSkew = true;

            this.client = new AmazonDynamoDBClient(AppConstants.Credentials, RegionEndpoint.USEast2);
            this.context = new DynamoDBContext(this.client);

            this.s3Client = new AmazonS3Client(AppConstants.Credentials, RegionEndpoint.USEast2);
        }

        public AmazonDynamoDBClient GetAmazonDynamoDBClient()
        {
            return this.client;
        }

        public DynamoDBContext GetDBContext()
        {
            return this.context;
        }

        public IAmazonS3 GetS3Client()
        {
            return this.s3Client;
        }

    }
}
