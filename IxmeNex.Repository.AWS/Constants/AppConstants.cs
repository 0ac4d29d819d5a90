using Amazon.Runtime;

namespace IxmeNex.Repository.AWS.Constants
{
    public static class AppConstants
    {
        /// <summary>
        /// Read from the standard AWS_ACCESS_KEY_ID and AWS_SECRET_ACCESS_KEY environment variables; no key is kept in the code.
        /// </summary>
        public static AWSCredentials Credentials => new EnvironmentVariablesAWSCredentials();
    }
}
