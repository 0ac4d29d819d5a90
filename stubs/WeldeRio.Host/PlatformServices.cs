// Stands in for the phone platform's implementations that the app takes from DependencyService:
// sign-in (IAuthService: accounts kept in memory), the platform's settings screens
// (ISettingsService) and location consent (ILocationConsent). Each records what it was asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxmeNex.Services;
using WeldeRio.Interfaces;

namespace WeldeRio.Host
{
    public class AuthService : IAuthService
    {
        private readonly object _lock = new object();
        private readonly List<Account> _accounts = new List<Account>();
        private Account _current;

        /// <summary>
        /// The emails a password reset was asked for.
        /// </summary>
        public List<string> PasswordResets { get; } = new List<string>();

        /// <summary>
        /// Creates an account and answers its new user id; an email already taken answers null.
        /// The new account is signed in unless someone already is (an owner registering a rider
        /// stays signed in).
        /// </summary>
        public Task<string> SignUpEmailAsync(string username, string password)
        {
            lock (_lock)
            {
                if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password))
                {
                    throw new ArgumentException("An email and a password are required.");
                }

                if (Find(username) != null)
                {
                    return Task.FromResult<string>(null);
                }

                var account = new Account { UserId = Guid.NewGuid().ToString("N"), Email = username.Trim(), Password = password };
                _accounts.Add(account);
                if (_current == null)
                {
                    _current = account;
                }

                return Task.FromResult(account.UserId);
            }
        }

        /// <summary>
        /// Answers the user id, or an empty string when the email is unknown or the password wrong.
        /// </summary>
        public Task<string> LoginEmailAsync(string username, string password)
        {
            lock (_lock)
            {
                var account = Find(username);
                if (account == null || account.Password != password)
                {
                    return Task.FromResult(string.Empty);
                }

                _current = account;
                return Task.FromResult(account.UserId);
            }
        }

        public bool SignOut()
        {
            lock (_lock)
            {
                _current = null;
                return true;
            }
        }

        public bool IsSignedin()
        {
            lock (_lock)
            {
                return _current != null;
            }
        }

        public bool IsEmailVerified()
        {
            lock (_lock)
            {
                return _current?.EmailVerified ?? false;
            }
        }

        public Task<string> GoogleSign(string idToken, string accessToken)
            => throw new NotSupportedException("Google sign-in is not available on this platform.");

        public Task<string> FacebookSign(string accessToken)
            => throw new NotSupportedException("Facebook sign-in is not available on this platform.");

        public Task<string> AppleSignin(string providerId, string IdToken, string accessToken)
            => throw new NotSupportedException("Apple sign-in is not available on this platform.");

        public Task ResetPassword(string email)
        {
            lock (_lock)
            {
                if (Find(email) == null)
                {
                    throw new InvalidOperationException("There is no account for " + email + ".");
                }

                PasswordResets.Add(email);
                return Task.CompletedTask;
            }
        }

        public Task UpdateEmailAsync(string newEmail)
        {
            lock (_lock)
            {
                var account = SignedIn();
                var owner = Find(newEmail);
                if (owner != null && owner != account)
                {
                    throw new InvalidOperationException("The email " + newEmail + " is already taken.");
                }

                account.Email = newEmail.Trim();
                return Task.CompletedTask;
            }
        }

        public Task UpdatePasswordAsync(string newPassword)
        {
            lock (_lock)
            {
                SignedIn().Password = newPassword;
                return Task.CompletedTask;
            }
        }

        public Task DeleteCurrentUser()
        {
            lock (_lock)
            {
                _accounts.Remove(SignedIn());
                _current = null;
                return Task.CompletedTask;
            }
        }

        private Account Find(string email)
            => email == null ? null : _accounts.FirstOrDefault(a => string.Equals(a.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

        private Account SignedIn()
            => _current ?? throw new InvalidOperationException("No user is signed in.");

        private class Account
        {
            public string UserId { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
            public bool EmailVerified { get; set; }
        }
    }

    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// The screens the app opened, in order: "LocationSettings", "MailApp".
        /// </summary>
        public List<string> Opened { get; } = new List<string>();

        public void OpenLocationSettings()
        {
            lock (Opened)
            {
                Opened.Add("LocationSettings");
            }
        }

        public void OpenMailApp()
        {
            lock (Opened)
            {
                Opened.Add("MailApp");
            }
        }
    }

    /// <summary>
    /// The app asks nothing of it yet.
    /// </summary>
    public class LocationConsent : ILocationConsent
    {
    }
}
