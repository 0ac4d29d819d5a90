using Google.Apis.Http;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Twilio.Clients;
using Twilio.Http;

namespace IxmeNex.Services
{
    /// <summary>
    /// Sends a client's requests to the base address that an environment variable names, keeping
    /// their path and query, so an outside service can be answered elsewhere (a stand-in). When the
    /// variable is unset the requests go to the service's own address.
    /// </summary>
    public class ServiceAddress : DelegatingHandler
    {
        /// <summary>
        /// FirebaseAdmin's clients, for the messages and the credential's token requests: FCM_BASE_URL.
        /// </summary>
        public static readonly Google.Apis.Http.HttpClientFactory Fcm = new GoogleClientFactory("FCM_BASE_URL");

        private readonly string _baseAddress;

        public ServiceAddress(string variable, HttpMessageHandler innerHandler = null) : base(innerHandler ?? new HttpClientHandler())
        {
            _baseAddress = Environment.GetEnvironmentVariable(variable)?.TrimEnd('/');
        }

        /// <summary>
        /// Twilio's client for the account: TWILIO_BASE_URL.
        /// </summary>
        public static ITwilioRestClient Twilio(string accountSid, string authToken)
        {
            return new TwilioRestClient(accountSid, authToken, httpClient: new SystemNetHttpClient(new System.Net.Http.HttpClient(new ServiceAddress("TWILIO_BASE_URL"))));
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!string.IsNullOrEmpty(_baseAddress))
            {
                request.RequestUri = new Uri(_baseAddress + request.RequestUri.PathAndQuery);
            }
            return base.SendAsync(request, cancellationToken);
        }

        private class GoogleClientFactory : Google.Apis.Http.HttpClientFactory
        {
            private readonly string _variable;

            public GoogleClientFactory(string variable)
            {
                _variable = variable;
            }

            protected override HttpMessageHandler CreateHandler(CreateHttpClientArgs args)
            {
                return new ServiceAddress(_variable, base.CreateHandler(args));
            }
        }
    }
}
