/*
 * Declares ways to send push messages: a broadcast, one device token, a company, plus accept,
 * reject and cancel variants. Most take a data dictionary and a stream of service-account
 * credentials; in PushNotificationService that stream is read only while no default Firebase app
 * exists, so later calls reuse the first credentials.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace IxmeNex.Services
{
    public interface IPushNotificationService
    {
        void SendPushNotification(Dictionary<string, string> message);

        Task<string> SendPushNotificationToToken(string token,Dictionary<string,string> pushMessage,string notificationTitle,string notificationBody,Stream jsonStream);
        void Accept(string token, Dictionary<string, string> pushMessage, string notificationTitle, string notificationBody, Stream jsonStream);
        /// <summary>
        /// Takes no title or body, so the message carries data only.
        /// </summary>
        void Reject(string token, Dictionary<string, string> pushMessage,Stream jsonStream);
        void Cancelled(string token, Dictionary<string, string> pushMessage, string notificationTitle, string notificationBody, Stream jsonStream);
        Task Test(string token, Dictionary<string, string> pushMessage, string notificationTitle, string notificationBody);
        Task<string> SendPushNotificationToCompany(string token, Dictionary<string, string> pushMessage, string notificationTitle, string notificationBody, Stream jsonStream);
    }
}
