using IxmeNex.Services;
using FirebaseAdmin;
using FirebaseAdmin.Messaging;
using Google.Apis.Auth.OAuth2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AppOptions = FirebaseAdmin.AppOptions;

namespace IxmeNex.Services
{
    public partial class PushNotificationService : IPushNotificationService
    {
        /// <summary>
        /// Sends to the "all" topic with fixed title and body text, and blocks until the send
        /// completes.
        /// </summary>
        public void SendPushNotification(Dictionary<string,string> pushMessage)
        {
            // A FirebaseApp can be created only once per process, so it is created only when there
            // is none yet, using the credential file in the working directory.
            if (FirebaseApp.DefaultInstance == null)
            {
                FirebaseApp.Create(new AppOptions()
                {
                    Credential = GoogleCredential.FromFile("obbeviafirebaseadminsdk.json").CreateWithHttpClientFactory(ServiceAddress.Fcm),
                    HttpClientFactory = ServiceAddress.Fcm,
                });
            }

            // The registration token stays empty here, so the "all" topic is what selects the
            // recipients.
            string registrationToken = string.Empty;

            // See documentation on defining a message payload.
            var message = new Message()
            {
                Data = pushMessage,
                Token = registrationToken,
                Topic = "all",
                Notification = new Notification()
                {
                    Title = "Test from code",
                    Body = "Here is your test!"
                }
            };

            // Send a message to the device corresponding to the provided
            // registration token.
            string response = FirebaseMessaging.DefaultInstance.SendAsync(message).Result;
            // Response is a message ID string.
            Console.WriteLine("Successfully sent message: " + response);

        }

        /// <summary>
        /// Sends one notification to a single device token and returns the message id. If an app
        /// already exists, jsonStream is not read.
        /// </summary>
        public async Task<string> SendPushNotificationToToken(string token,Dictionary<string,string> pushMessage,string notificationTitle,string notificationBody,Stream jsonStream)
        {
            // The first call in a process fixes the credential. Streams passed in by later calls
            // are ignored.
            if (FirebaseApp.DefaultInstance == null)
            {
                FirebaseApp.Create(new AppOptions()
                {
                    Credential = GoogleCredential.FromStream(jsonStream).CreateWithHttpClientFactory(ServiceAddress.Fcm),
                    HttpClientFactory = ServiceAddress.Fcm,
                });
            }

            // See documentation on defining a message payload.
            var message = new Message()
            {
                Data = pushMessage,
                Token = token,

                Notification = new Notification()
                {
                    Title = notificationTitle,
                    Body = notificationBody
                }

            };

            // Send a message to the device corresponding to the provided
            // registration token.
            string response = await FirebaseMessaging.DefaultInstance.SendAsync(message);
            // Response is a message ID string.
            Console.WriteLine("Successfully sent message: " + response);
            // Firebase returns the message id, which is a string.
            return response;

        }

        /// <summary>
        /// Sends a notification with a title and body to a single device token. Any error thrown by
        /// the send reaches the caller.
        /// </summary>
        public void Accept(string token, Dictionary<string, string> pushMessage, string notificationTitle, string notificationBody, Stream jsonStream)
        {
            if (FirebaseApp.DefaultInstance == null)
            {
                FirebaseApp.Create(new AppOptions()
                {
                    Credential = GoogleCredential.FromStream(jsonStream).CreateWithHttpClientFactory(ServiceAddress.Fcm),
                    HttpClientFactory = ServiceAddress.Fcm,
                });
            }

            // See documentation on defining a message payload.
            var message = new Message()
            {
                Data = pushMessage,
                Token = token,

                Notification = new Notification()
                {
                    Title = notificationTitle,
                    Body = notificationBody
                }

            };

            // Send a message to the device corresponding to the provided
            // registration token.
            string response = FirebaseMessaging.DefaultInstance.SendAsync(message).Result;
            // Response is a message ID string.
            Console.WriteLine("Successfully sent message: " + response);

        }

        /// <summary>
        /// Sends a data-only message with no Notification block, so the receiving app handles it
        /// itself.
        /// </summary>
        public void Reject(string token, Dictionary<string, string> pushMessage, Stream jsonStream)
        {
            if (FirebaseApp.DefaultInstance == null)
            {
                FirebaseApp.Create(new AppOptions()
                {
                    Credential = GoogleCredential.FromStream(jsonStream).CreateWithHttpClientFactory(ServiceAddress.Fcm),
                    HttpClientFactory = ServiceAddress.Fcm,
                });
            }

            // See documentation on defining a message payload.
            var message = new Message()
            {
                Data = pushMessage,
                Token = token,
               
            };

            // Send a message to the device corresponding to the provided
            // registration token.
            string response = FirebaseMessaging.DefaultInstance.SendAsync(message).Result;
            // Response is a message ID string.
            Console.WriteLine("Successfully sent message: " + response);

        }

        /// <summary>
        /// Takes a title and body but sends only the data payload.
        /// </summary>
        public void Cancelled(string token, Dictionary<string, string> pushMessage, string notificationTitle, string notificationBody, Stream jsonStream)
        {
            if (FirebaseApp.DefaultInstance == null)
            {
                FirebaseApp.Create(new AppOptions()
                {
                    Credential = GoogleCredential.FromStream(jsonStream).CreateWithHttpClientFactory(ServiceAddress.Fcm),
                    HttpClientFactory = ServiceAddress.Fcm,
                });
            }

            // See documentation on defining a message payload.
            var message = new Message()
            {
                Data = pushMessage,
                Token = token,

            };

            // Send a message to the device corresponding to the provided
            // registration token.
            string response = FirebaseMessaging.DefaultInstance.SendAsync(message).Result;
            // Response is a message ID string.
            Console.WriteLine("Successfully sent message: " + response);

        }

        /// <summary>
        /// Sends to one device token, as SendPushNotificationToToken does.
        /// </summary>
        public Task<string> SendPushNotificationToCompany(string token, Dictionary<string, string> pushMessage, string notificationTitle, string notificationBody, Stream jsonStream)
        {
            return SendPushNotificationToToken(token, pushMessage, notificationTitle, notificationBody, jsonStream);
        }

        /// <summary>
        /// Awaits the send instead of blocking, and loads its credential from the file when no app
        /// exists yet.
        /// </summary>
        public async Task Test(string token,Dictionary<string, string> pushMessage,string notificationTitle,string notificationBody)
        {
            if (FirebaseApp.DefaultInstance == null)
            {
                FirebaseApp.Create(new AppOptions()
                {
                    Credential = GoogleCredential.FromFile("obbeviafirebaseadminsdk.json").CreateWithHttpClientFactory(ServiceAddress.Fcm),
                    HttpClientFactory = ServiceAddress.Fcm,
                });
            }

            // See documentation on defining a message payload.
            var message = new Message()
            {
                Data = pushMessage,
                Token = token,

                Notification = new Notification()
                {
                    Title = notificationTitle,
                    Body = notificationBody
                }

            };

            // If the send fails, the exception is thrown here, so the line below runs only after a
            // successful send.
            string response = await FirebaseMessaging.DefaultInstance.SendAsync(message);
            Console.WriteLine("Successfully sent message: " + response);

        }
    }
}
