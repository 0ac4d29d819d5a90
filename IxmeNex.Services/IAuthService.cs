/*
 * Declares account operations: email sign-up and login, Google, Facebook and Apple sign-in from
 * provider tokens, sign-out, status checks, password reset, and changing or deleting the current
 * user.
 */
using System.Threading.Tasks;

namespace IxmeNex.Services
{
    public interface IAuthService
    {
        Task<string> SignUpEmailAsync(string username, string password);
        Task<string> LoginEmailAsync(string username, string password);
        bool SignOut();
        bool IsSignedin();
        bool IsEmailVerified();
        Task<string> GoogleSign(string idToken, string accessToken);
        Task<string> FacebookSign(string accessToken);
        Task ResetPassword(string email);
        Task<string> AppleSignin(string providerId, string IdToken, string accessToken);
        Task UpdateEmailAsync(string newEmail);
        Task UpdatePasswordAsync(string newPassword);
        Task DeleteCurrentUser();

    }
}
