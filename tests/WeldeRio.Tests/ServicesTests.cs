/*
 * Checks that the push notification and verification services really post their messages, by
 * reading back the requests that the stub servers recorded through AppDriver.Requests. Each test
 * tags its messages with a value unique to the run and keeps only the recorded requests that carry
 * it, so requests left from earlier runs don't count. The asserted lists depend on the order in
 * which the stubs recorded the requests.
 */
using IxmeNex.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using Twilio.Exceptions;
using Xunit;

namespace WeldeRio.Tests
{
    /// <summary>
    /// Runs against stubs/Servers, as `source stubs/start` sets it up.
    /// </summary>
    public class ServicesTests
    {
        [Fact]
        public async Task EachPushNotificationReachesItsTokenOrTopicWithItsData()
        {
            // A fresh Guid is used as the order number so the query below can pick out only this
            // run's messages.
            var run = Guid.NewGuid().ToString();
            var data = new Dictionary<string, string> { { "order_number", run } };
            var service = new PushNotificationService();

            var name = await service.SendPushNotificationToToken("token-offer", data, "New order", "Pick up", File.OpenRead("obbeviafirebaseadminsdk.json"));
            service.Accept("token-accept", data, "Accepted", "On the way", File.OpenRead("obbeviafirebaseadminsdk.json"));
            service.Reject("token-reject", data, File.OpenRead("obbeviafirebaseadminsdk.json"));
            service.Cancelled("token-cancelled", data, "Cancelled", "Order cancelled", File.OpenRead("obbeviafirebaseadminsdk.json"));
            await service.SendPushNotificationToCompany("token-company", data, "Delivered", "Order delivered", File.OpenRead("obbeviafirebaseadminsdk.json"));
            // This call takes no token, and the expected list ends with "topic:all", so its
            // message is the one sent to a topic.
            service.SendPushNotification(data);

            Assert.StartsWith("projects/delivery-stand-in/messages/", name);
            // Each body is parsed as JSON and kept only if its data has this run's order number.
            // It is then turned into its token, or into "topic:" plus the topic when a topic is
            // set.
            var sent = (AppDriver.Requests("FCM_BASE_URL", "/messages:send"))
                .Select(r => JsonDocument.Parse(r.GetProperty("body").GetString()).RootElement.GetProperty("message"))
                .Where(m => m.GetProperty("data").TryGetProperty("order_number", out var number) && number.GetString() == run)
                .Select(m => m.TryGetProperty("topic", out var topic) ? "topic:" + topic.GetString() : m.GetProperty("token").GetString())
                .ToList();
            Assert.Equal(new[] { "token-offer", "token-accept", "token-reject", "token-cancelled", "token-company", "topic:all" }, sent);
        }

        [Fact]
        public async Task VerificationSendsSmsAndWhatsAppToTheReceiver()
        {
            // Eight random hex characters make the text unique, since the filter below matches on
            // the Body field.
            var code = "Your verification Code is " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var verification = new Verification();

            await verification.VerifyPhoneSms("+2348031234567", code);
            verification.VerifyPhoneWhatsApp("+2348097654321", code);

            // The bodies are form-encoded, so ParseQueryString gives access to the Body and To
            // fields.
            var receivers = (AppDriver.Requests("TWILIO_BASE_URL", "/Messages.json"))
                .Select(r => HttpUtility.ParseQueryString(r.GetProperty("body").GetString()))
                .Where(form => form["Body"] == code)
                .Select(form => form["To"])
                .ToList();
            // The WhatsApp receiver is recorded with a "whatsapp:" prefix, while the SMS receiver
            // has none.
            Assert.Equal(new[] { "+2348031234567", "whatsapp:+2348097654321" }, receivers);

            // Twilio refuses a message with no text, and the caller hears of it.
            await Assert.ThrowsAsync<ApiException>(() => verification.VerifyPhoneSms("+2348031234567", ""));
            Assert.Throws<ApiException>(() => verification.VerifyPhoneWhatsApp("+2348097654321", ""));
        }
    }
}
