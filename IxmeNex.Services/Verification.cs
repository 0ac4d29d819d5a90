using IxmeNex.Services;
using System;
using System.Threading.Tasks;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Rest.Verify.V2.Service;
using Twilio.Types;

namespace IxmeNex.Services
{
    /// <summary>
    /// Sends messages through Twilio, over WhatsApp or plain SMS.
    /// </summary>
    public class Verification : IVerify
    {
        /// <summary>
        /// Returns without reporting a result; a failed send throws.
        /// </summary>
        public void VerifyPhoneWhatsApp(string receiver, string messageBody)
        {
            // Any failure, including bad credentials, is caught below and thrown on to the caller.
            try
            {
                // Find your Account Sid and Auth Token at twilio.com/console
                // The account's keys come from the settings; the values here are placeholders.
                string accountSid = Environment.GetEnvironmentVariable("TWILIO_ACCOUNT_SID") ?? "YOUR-TWILIO-ACCOUNT-SID";
                string authToken = Environment.GetEnvironmentVariable("TWILIO_AUTH_TOKEN") ?? "YOUR-TWILIO-AUTH-TOKEN";



                // Init sets global client state, so every later Twilio call in the process uses
                // these credentials.
                TwilioClient.Init(accountSid, authToken);
                TwilioClient.SetRestClient(ServiceAddress.Twilio(accountSid, authToken));

                // WhatsApp addresses need the "whatsapp:" prefix on both the sender and the
                // recipient.
                var to = new PhoneNumber("whatsapp:" + receiver);
                // When messagingServiceSid is set, Twilio can choose the sender from that service.
                var message = MessageResource.Create(
                    from: new Twilio.Types.PhoneNumber("whatsapp:" + "+15550100002"),
                    body: messageBody,
                    to: to,
                    messagingServiceSid: "YOUR-TWILIO-MESSAGING-SERVICE-SID");

                Console.WriteLine(message.Sid);
            }
            catch (Exception)
            {
                throw;

            }
        }

        /// <summary>
        /// Runs synchronously and always returns a task that has already completed. Errors are
        /// written to the console and fault the task.
        /// </summary>
        public Task VerifyPhoneSms(string receiver, string messageBody)
        {

            try
            {
                // Find your Account Sid and Auth Token at twilio.com/console
                // The account's keys come from the settings; the values here are placeholders.
                string accountSid = Environment.GetEnvironmentVariable("TWILIO_ACCOUNT_SID") ?? "YOUR-TWILIO-ACCOUNT-SID";
                string authToken = Environment.GetEnvironmentVariable("TWILIO_AUTH_TOKEN") ?? "YOUR-TWILIO-AUTH-TOKEN";

                // Init is repeated on every call, which resets the global credentials.
                TwilioClient.Init(accountSid, authToken);
                TwilioClient.SetRestClient(ServiceAddress.Twilio(accountSid, authToken));

                // SMS numbers have no channel prefix, unlike the WhatsApp path above.
                var to = new PhoneNumber(receiver);
                MessageResource.Create(
                    from: new Twilio.Types.PhoneNumber("+15550100002"),
                    body: messageBody,
                    to: to,
                    messagingServiceSid: "YOUR-TWILIO-MESSAGING-SERVICE-SID");

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return Task.FromException(ex);

            }
            return Task.CompletedTask;
        }
    }
}
