/*
 * Builds HttpClient instances for the Flutterwave API that ask for JSON replies and authenticate
 * with the secret key from AppConstants as a bearer token.
 */
using IxmeNex.Services.Service;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace IxmeNex.Services
{
    public class FlutterService : IFlutterwaveService
    {
        private const string ApiBaseAddress = "https://api.flutterwave.com";
        /// <summary>
        /// Returns a new client on each call, so the caller is responsible for disposing it.
        /// </summary>
        private HttpClient CreateClient()
        {
            var client = new HttpClient { BaseAddress = new Uri(ApiBaseAddress) };

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", flutterwaveSecret);
            return client;
        }
        static string flutterwaveSecret = AppConstants.FlutterwaveSecretKey;
    }
}
