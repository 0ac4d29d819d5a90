/*
 * Shows the signed-in rider's email, name, phone and a masked password from static App state, and
 * lets each one be changed. The edit flow sets Title to a prompt and Text to the new value. Update
 * picks an updater by Title; each updater checks Text, writes a Rider holding the rider's id and
 * the changed fields through the repository, refreshes App state and the shown value, and clears
 * Text. Email and password changes go to the auth service first. A phone change is saved only when
 * an SMS code popup returns true.
 */
using IxmeNex.Services;
using IxteNex.Repository;
using IxteNex.Users;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class RiderProfilePageViewModel : BaseValidationViewModel<string>
    {
        INavigationService _navigation;
        private IAuthService _authService;
        //Entry values
        private string email;
        private string _name;
        private string phoneNumber;
        private string title;
        private string password;
        private string text;
        private string _placeholder;
        private Color _placeholderColor;

        private readonly IRiderRepository _riderRepository;

        /// <summary>
        /// One Rider is reused by every update, so fields set by an earlier update stay on it and
        /// go out again with later ones.
        /// </summary>
        private readonly Rider rider;
        private IVerify _verify;

        public new Command GobackCommand { get; set; }

        public int MinimunLenght { get; set; }
        public int MaximunLenght { get; set; }

        /// <summary>
        /// Set true by the Name, PhoneNumber and Password setters, including during construction,
        /// and by a passing password update. It raises no change notification.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Last code sent by SMS; it is also kept in App.VerifyPhoneNumUpdate.
        /// </summary>
        public string MyrecentOTP { get; set; }
        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
                IsEnabled = true;
            }
        }

        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
                IsEnabled = true;
            }
        }

        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
                IsEnabled = true;
            }
        }
        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }
        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Placeholder
        {
            get => _placeholder;
            set
            {
                _placeholder = value;
                OnPropertyChanged(nameof(Placeholder));
            }
        }

        public Color PlaceholderColor
        {
            get => _placeholderColor;
            set
            {
                _placeholderColor = value;
                OnPropertyChanged(nameof(PlaceholderColor));
            }
        }





        /// <summary>
        /// All four dependencies are null-checked, and the profile values are loaded before the
        /// command is wired.
        /// </summary>
        public RiderProfilePageViewModel(IAuthService authService, INavigationService navigation, IRiderRepository riderRepository, IAnalyticsService analyticsService, IVerify verify) : base(analyticsService)
        {
            _navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            _verify = verify ?? throw new ArgumentNullException(nameof(verify));

            rider = new Rider();
            RiderDetails();
            GobackCommand = new Command(GobackClicked);
        }

        /// <summary>
        /// The password is never read back; a fixed mask is shown instead.
        /// </summary>
        private void RiderDetails()
        {
            Email = App.UserEmail;
            Name = App.RiderFullName;
            Password = "********";
            ProfilePhoto = App.RiderProfilePhoto;
            PhoneNumber = App.UserPhoneNumber;
        }

        public ImageSource ProfilePhoto { get; set; }

        /// <summary>
        /// Title must equal one of the four prompts exactly, trailing colon and space included;
        /// anything else does nothing. Each branch catches its own exceptions, and the email branch
        /// does so without logging.
        /// </summary>
        public async void Update()
        {

            switch (Title)
            {
                case "Enter Email: ":
                  
                        try
                        {
                            await EmailUpdate();
                        }
                        catch (Exception e)
                        {
                        }                 
                    break;
                case "Enter Password: ":
                    try
                    {
                        await PasswordUpdate();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }                  
                    break;
                case "Enter Phone: ":
                    try
                    {
                        
                        await PhoneNumberUpdate();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                    break;
                case "Enter Name: ":
                    try
                    {
                        await NameUpdate();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                    break;
            }
        }


        private async Task NameUpdate()
        {
            Validate(
                          () => !string.IsNullOrWhiteSpace(Text),
                          "Last name must be provided.",
                          nameof(NameUpdate));
            rider.Id = App.CurrentUserId;
            rider.FullName = Text;
            // Only the first two words count: "Mary Ann Lee" saves FirstName "Mary" and LastName
            // "Ann" and shows "Mary Ann". With one word only FirstName is set. A null Text throws
            // here, and Update logs it.
            var names = rider.FullName.Split(' ');
            if (names.Count() > 1)
            {
                rider.FirstName = names[0];
                rider.LastName = names[1];
                await _riderRepository.UpdateAsync(rider);
                App.RiderFullName = names[0] + " " + names[1];
                Text = string.Empty;
            }
            else
            {
                rider.FirstName = names[0];
                await _riderRepository.UpdateAsync(rider);
                App.RiderFullName = names[0];
                Text = string.Empty;
            }
            Name = App.RiderFullName;


        }


        /// <summary>
        /// The entry is treated as a local number: its first character is dropped and +234 is
        /// prefixed, so "08031234567" becomes "+2348031234567".
        /// </summary>
        private async Task PhoneNumberUpdate()
        {
            try
            {

                MinimunLenght = 10;
                Validate(
                          () => !string.IsNullOrWhiteSpace(Text) && Text.Length > MinimunLenght,
                          "phone is required.",
                          nameof(PhoneNumberUpdate));

                // Entries of ten or more characters go on to verification; shorter ones are
                // dropped and Text is cleared. A null Text throws here into the catch.
                if (Text.Length >= MinimunLenght)
                {
                    // GetInt32's upper bound is exclusive, so codes run from 0 to 9998. D4 pads
                    // them, so 42 becomes "0042".
                    var number = RandomNumberGenerator.GetInt32(0, 9999).ToString("D4");
                    App.VerifyPhoneNumUpdate = number;
                    // Clearing the other code slots leaves the phone code as the only one set.
                    App.VerifyEmailOtp = string.Empty;
                    App.ResetPasswordOtp = string.Empty;
                    MyrecentOTP = number;
                    var verifyMessage = "Your verification Code is " + number;

                    var fullNumber = "+234" + Text.Remove(0, 1);

                    await Verify(verifyMessage, fullNumber);
                    await Application.Current.MainPage.DisplayAlert("OTP Sent", "Your verification otp has been sent, please enter to verify your number", "ok");

                    // The popup's result is cast to string and parsed. Anything other than "True"
                    // or "False", in any case, throws, so the number is not saved and Text is not
                    // cleared.
                    var result = (string)await Application.Current.MainPage.Navigation.ShowPopupAsync(new Views.VerifyOtp());
                    _phoneNumberIsVerified = bool.Parse(result);
                    if (_phoneNumberIsVerified)
                    {
                        rider.Id = App.CurrentUserId;
                        if (Text != null)
                        {
                            rider.PhoneNumber = Text;
                            await _riderRepository.UpdateAsync(rider);
                            App.UserPhoneNumber = Text;
                            PhoneNumber = App.UserPhoneNumber;

                        }

                    }

                }
                Text = string.Empty;
            }
            catch (Exception e)
            {

                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Sends the SMS synchronously and returns a task that has already completed. Failures are
        /// only written to the console, so the caller still shows "OTP Sent".
        /// </summary>
        private Task Verify(string verifyMessage, string number)
        {
            try
            {
                // The account's keys come from the settings; the values here are placeholders.
                string accountSId = Environment.GetEnvironmentVariable("TWILIO_ACCOUNT_SID") ?? "TWILIO_ACCOUNT_SID_PLACEHOLDER";
                string authToken = Environment.GetEnvironmentVariable("TWILIO_AUTH_TOKEN") ?? "TWILIO_AUTH_TOKEN_PLACEHOLDER";
                // The static client is configured again on every send.
                TwilioClient.Init(accountSId, authToken);
                TwilioClient.SetRestClient(ServiceAddress.Twilio(accountSId, authToken));

                var from = new PhoneNumber("+15555550100");

                MessageResource.Create(from: from, messagingServiceSid: null, body: verifyMessage,
                        statusCallback: null, to: new PhoneNumber(number));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }


            return Task.CompletedTask;
        }

        private bool _phoneNumberIsVerified;

        /// <summary>
        /// The accepted length is 8 to 20 characters: more than MinimunLenght 7 and at most
        /// MaximunLenght 20. check is true only if Validate ran the lambda and the lambda passed.
        /// </summary>
        private async Task PasswordUpdate()
        {
            var check = false;
           
            Validate(
                         () =>
                         {
                             try
                             {
                                 MaximunLenght = 20;
                                 MinimunLenght = 7;
                                 check = !string.IsNullOrWhiteSpace(Text) && Text.Length > MinimunLenght && Text.Length <= MaximunLenght;
                                 return check;

                             }
                             catch
                             {
                                 return false;
                             }



                         },
                         "Password is required",
                         nameof(PasswordUpdate));

            if (check)
            {
                rider.Id = App.CurrentUserId;
                // The sign-in service keeps the password; the record holds none.
                rider.Password = string.Empty;
                Password = "********";
                IsEnabled = true;
            }
            else
            {

                await Application.Current.MainPage.DisplayAlert("Error", "Password not updated", "ok");
                Password = "****";
                return;
            }

            // The auth service is updated first; if it throws, the repository write is skipped and
            // Text is kept.
            await _authService.UpdatePasswordAsync(Text);
            await _riderRepository.UpdateAsync(rider);
            Text = string.Empty;
        }

        private async Task EmailUpdate()
        {
            var check = false;
 


            MailAddress addr = null;
            Validate(
                () =>
                {
                    try
                    {
                        check = !string.IsNullOrWhiteSpace(Text);
                        if (check)
                        {
                            addr = new MailAddress(Text ?? "");
                            return addr.Address == (Text ?? "");
                        }
                        return check;
                    }
                    catch
                    {
                        return false;
                    }


                },
                "Email must be provided.",
                nameof(EmailUpdate));

            // addr is null unless the lambda parsed Text. A blank or unparseable entry makes
            // addr.Address throw here, and Update's email branch swallows it, so nothing is saved.
            rider.Id = App.CurrentUserId;
            rider.EmailAddress = addr.Address;
            Email = addr.Address;
            // Order: sign-in email first, then the stored record, then App.UserEmail. An auth
            // failure leaves the record and App state unchanged.
            await _authService.UpdateEmailAsync(Text);
            await _riderRepository.UpdateAsync(rider);
            App.UserEmail = Email;
            Text = string.Empty;
        }

        public async void GobackClicked()
        {
            await _navigation.GoBack();
        }
    }
}
