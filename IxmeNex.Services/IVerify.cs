/*
 * Sends a verification message to a phone number by WhatsApp or SMS.
 */
using System.Threading.Tasks;

namespace IxmeNex.Services
{
    public interface IVerify
    {
        void VerifyPhoneWhatsApp(string receiver, string messageBody);
        Task VerifyPhoneSms(string receiver, string messageBody);    
    }
}
