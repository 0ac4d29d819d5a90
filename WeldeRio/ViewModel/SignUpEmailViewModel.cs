/*
 * Collects a business owner's sign-up details, validates them as they are typed, and registers the
 * account once an emailed one-time code is confirmed. Each validated setter records errors through
 * Validate and then re-queries SignUpCommand, whose CanSave gate needs a non-blank Email and no
 * recorded errors. SignUpClickedAsync starts GenerateEmailOtp, which stores a four-digit code in
 * App.VerifyEmailOtp and mails it through SendGrid, then creates the sign-in account and shows the
 * code popup. Only after the code is confirmed does it fill the shared _businessOwner record,
 * store it, save user details to App and Preferences and move on to the information page; failures
 * lead back or to the login page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Threading.Tasks;
using IxmeNex.Services;
using IxteNex.Payments;
using IxteNex.Repository;
using IxteNex.Users;
using WeldeRio.Helpers;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using WeldeRio.Views;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class SignUpEmailViewModel : BaseValidationViewModel<string>
    {
        private IAuthService _authService;
        private IBusinessOwnersRepository _businessOwnerRepository;
        /// <summary>
        /// The single record that CreateBusinessOwnerAndEarnings fills, SetPreferences reads and
        /// SignUpClickedAsync stores.
        /// </summary>
        private BusinessOwners _businessOwner = new BusinessOwners();
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _phoneNumber;
        private string _password;
        private string _referralCode;
        private string _businessRegisteredName;
        private string _brandName;
        private List<Address> _brandAddresses;
        private string _websiteOrSocialMediaLink;
        private string _businessRegistrationType;
        private string _logo;
        private int _numberOfRiders;
        private BankAccountDetails _bankAccountDetails;
        public SelectedUserType _selectedUserType;
        public Command SignUpCommand { get; set; }
        public Command GoBackCommand { get; set; }
        public INavigationService Navigation { get; set; }

        /// <summary>
        /// Shared by the Password and PhoneNumber checks, which set their own bounds before
        /// comparing; the Password check sets them to 8 and 20.
        /// </summary>
        public int MinimunLenght { get; set; }
        public int MaximunLenght { get; set; }

        public ObservableCollection<SelectedUserType> UserTypesListList { get; set; }

        private ObservableCollection<BanksAndNubanNumberNumber> bankList;
        public SelectedUserType SelectedUserType
        {
            get => _selectedUserType;
            set
            {
                _selectedUserType = value;
                OnPropertyChanged(nameof(_selectedUserType));
            }
        }
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                // Each validated setter stores the value before validating, so the check sees the
                // new value, and then re-queries SignUpCommand so the button follows the error
                // state.
                Validate(() => !string.IsNullOrWhiteSpace(_firstName), "Title must be provided.", nameof(FirstName));
                OnPropertyChanged(nameof(FirstName));
                SignUpCommand.ChangeCanExecute();
            }
        }
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                Validate(() => !string.IsNullOrWhiteSpace(_lastName), "Last name must be provided.", nameof(LastName));
                OnPropertyChanged(nameof(LastName));
                SignUpCommand.ChangeCanExecute();
            }
        }
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                Validate(() =>
                {
                    try
                    {
                        // MailAddress throws on text it cannot parse, including the empty string
                        // used in place of null. The Address comparison also rejects input the
                        // parser would rewrite, such as a display-name form whose Address is only
                        // the part inside the angle brackets.
                        var email = new MailAddress(_email ?? "");
                        return email.Address == (_email ?? "");
                    }
                    catch
                    {
                        return false;
                    }

                }, "Email must be provided.", nameof(Email));
                OnPropertyChanged(nameof(Email));
                SignUpCommand.ChangeCanExecute();
            }
        }
        public string MyrecentOTP { get; set; }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                Validate(() =>
                {
                    try
                    {
                        MaximunLenght = 20;
                        MinimunLenght = 8;
                        // The length must be more than MinimunLenght and at most MaximunLenght: 8
                        // characters fail, 9 to 20 pass, and 21 fail.
                        return !string.IsNullOrWhiteSpace(_password) && _password.Length > MinimunLenght && !(_password.Length > MaximunLenght);
                    }
                    catch
                    {
                        return false;
                    }

                }, "Password is required", nameof(Password));
                OnPropertyChanged(nameof(Password));
                SignUpCommand.ChangeCanExecute();
            }
        }
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                MinimunLenght = 8;
                // A phone number needs more than 8 characters, so 9 or more; only the length is
                // checked, not the characters.
                Validate(() => !string.IsNullOrWhiteSpace(_phoneNumber) && _phoneNumber.Length > (MinimunLenght), "phone is required.", nameof(PhoneNumber));
                OnPropertyChanged(nameof(PhoneNumber));
                SignUpCommand.ChangeCanExecute();
            }
        }

        public string BrandName
        {
            get => _brandName;
            set
            {
                _brandName = value;
                MinimunLenght = 8;
                // Only a non-blank brand name is required here.
                Validate(() => !string.IsNullOrWhiteSpace(_brandName), "phone is required.", nameof(BrandName));
                OnPropertyChanged(nameof(BrandName));
                SignUpCommand.ChangeCanExecute();
            }
        }
        /// <summary>
        /// ReferralCode is optional: it is not validated and does not re-query SignUpCommand.
        /// </summary>
        public string ReferralCode
        {
            get => _referralCode;
            set
            {
                _referralCode = value;
                OnPropertyChanged(nameof(ReferralCode));
            }
        }
        public ObservableCollection<BanksAndNubanNumberNumber> BankList
        {
            get => bankList;
            set
            {
                if (bankList == value)
                {
                    return;
                }
                bankList = value;
                OnPropertyChanged(nameof(BankList));
            }
        }
        public SignUpEmailViewModel(
            INavigationService navigationService,
            IAuthService authService,
            IBusinessOwnersRepository businessOwnerRepository,
            IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            Navigation = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _businessOwnerRepository = businessOwnerRepository ?? throw new ArgumentNullException(nameof(businessOwnerRepository));
            // CanSave is the can-execute gate, and the setters call ChangeCanExecute so it is
            // checked again after each edit.
            SignUpCommand = new Command(SignUpClickedAsync, CanSave);
            GoBackCommand = new Command(GoBackClicked);
            UserTypesListList = new ObservableCollection<SelectedUserType>();
            BankList = new ObservableCollection<BanksAndNubanNumberNumber>();

            // GetUserTypes replaces the collection created just above with a new one holding the
            // two choices.
            GetUserTypes();
            // The mail service's key is the "IxmeNex" setting; a placeholder stands in when it is unset.
            Environment.SetEnvironmentVariable("IxmeNex", Environment.GetEnvironmentVariable("IxmeNex") ?? "YOUR_SENDGRID_API_KEY");
        }
        private bool CanSave()
        {
            // Needs a non-blank Email and no errors recorded by Validate; a field that has never
            // been set has not been validated.
            return !string.IsNullOrWhiteSpace(Email) && !HasErrors;
        }
        /// <summary>
        /// emailverified stays on the instance, so once one attempt confirms the code, later
        /// attempts skip the popup.
        /// </summary>
        public bool emailverified = false;
        public bool phoneNumberVerified = false;
        /// <summary>
        /// Only fills _businessOwner: the entered values, blanks for fields this form does not
        /// collect, the BusinessOwners user type and a UTC creation time. SignUpClickedAsync sets
        /// the Id and saves the record.
        /// </summary>
        private void CreateBusinessOwnerAndEarnings()
        {
            _businessOwner.PhoneNumber = PhoneNumber;
            _businessOwner.FirstName = FirstName;
            _businessOwner.LastName = LastName;
            _businessOwner.EmailAddress = Email;
            _businessOwner.BrandName = BrandName;
            // The sign-in service keeps the password; the record holds none.
            _businessOwner.Password = string.Empty;
            _businessOwner.FullName = FirstName + " " + LastName;
            _businessOwner.UserType = UserTypes.BusinessOwners;
            _businessOwner.ReferralCode = ReferralCode;
            _businessOwner.BankName = "";
            _businessOwner.BankAccountName = "";
            _businessOwner.BankAccountNumber = "";
            _businessOwner.Logo = " ";
            _businessOwner.WebLink = " ";
            _businessOwner.BusinessRegistrationType = " ";
            _businessOwner.BusinessRegisteredName = " ";
            _businessOwner.NumberOfRiders = 0;
            _businessOwner.City = "";
            _businessOwner.Country = "";
            _businessOwner.State = "";
            _businessOwner.Street = "";
            _businessOwner.HouseNumber = "";
            _businessOwner.LocalGovernmentArea = "";
            _businessOwner.PermitOrCertifacte = "";
            _businessOwner.BusinessPhoneNumber = "";
            _businessOwner.BusinessRegisteredNumber = "";
            _businessOwner.ProfilePhoto = "";
            _businessOwner.Username = "";
            _businessOwner.CreationDateTime = DateTimeOffset.UtcNow;
        }
        public async void GenerateEmailOtp()
        {
            // GetInt32 excludes its upper bound, giving 0 to 9998, and "D4" pads the number to
            // four digits, so 42 becomes "0042".
            var randomotp = RandomNumberGenerator.GetInt32(0, 9999).ToString("D4");
            // App.VerifyEmailOtp is set before the first await, so the code is in place even
            // though callers do not await this async void method; any reset-password code is
            // cleared at the same time.
            App.VerifyEmailOtp = randomotp;
            App.ResetPasswordOtp = string.Empty;
            try
            {
                var apiKey = Environment.GetEnvironmentVariable("IxmeNex");
                // The key and host come from environment variables. Errors from building or
                // sending the mail are caught here, so the caller and the user are not told when
                // no code was sent.
                var client = new SendGrid.SendGridClient(apiKey, Environment.GetEnvironmentVariable("SENDGRID_HOST"));
                var from = new SendGrid.Helpers.Mail.EmailAddress("support@mailer.example", "IxmeNex");
                var subject = "Verify Your Email";
                var plainTextContent = BrandName + ",\n" + "To activate your WeldeRio Account, \n Kindly verify your email." + "Your OTP is " + " \n" + randomotp;
                var htmlContent = "<strong> " + BrandName + " ,\n" + "To activate your IxmeNex Vendor Account,\n Kindly verify your email." + "Your OTP is " + " \n" + randomotp + "</strong>";
                SendGrid.Helpers.Mail.SendGridMessage msg = new SendGrid.Helpers.Mail.SendGridMessage
                {
                    From = from,
                    Subject = subject,
                    PlainTextContent = plainTextContent,
                    HtmlContent = htmlContent
                };
                msg.AddTo(new SendGrid.Helpers.Mail.EmailAddress(Email, BrandName));
                await client.SendEmailAsync(msg).ConfigureAwait(false);
                // MyrecentOTP is set only after SendEmailAsync completes without throwing.
                MyrecentOTP = randomotp;
            }
            catch (FeatureNotSupportedException)
            {
                // Feature not supported on device
            }
            catch (Exception)
            {
                // Other error has occurred.
            }
        }

        private async void SignUpClickedAsync()
        {
            // Not awaited: the code is stored synchronously, and the mail goes out while the busy
            // overlay is shown and the account is created.
            GenerateEmailOtp();
            await Application.Current.MainPage.Navigation.PushAsync(new BusyOverlay());

            try
            {
                // A blank id is treated as an already-taken email in the else branch, and an
                // exception from this call goes to the outer catch, which goes back.
                var userId = await _authService.SignUpEmailAsync(Email, Password);
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    try
                    {
                        await Task.Delay(200);

                        if (userId != null)
                        {
                            await Application.Current.MainPage.DisplayAlert("Verify", "kindly verify your account to complete your registration", "ok");
                            await Task.Delay(200);
                            if (emailverified == false)
                            {
                                var valueverified = await Application.Current.MainPage.Navigation.ShowPopupAsync(new VerifyOtp());
                                // Dismissed without a code, the popup gives no result: not verified.
                                emailverified = bool.TryParse((string)valueverified, out var verified) && verified;
                            }

                            // Order matters here. CreateBusinessOwnerAndEarnings must run before
                            // SetPreferences, which reads the record's UserType and Logo, and the
                            // Id must be set before CreateAsync stores the record.
                            if (emailverified)
                            {
                                CreateBusinessOwnerAndEarnings();
                                SetPreferences();
                                _businessOwner.Id = userId;
                                App.CurrentUserId = _businessOwner.Id;
                                await _businessOwnerRepository.CreateAsync(_businessOwner);
                                // Storing the id in Preferences lets it be read back after the app
                                // restarts.
                                Preferences.Set("UserID", $"{App.CurrentUserId}");
                                await Navigation.NavigateTo<InformationPageViewModel, BusinessOwners>(_businessOwner);
                            }
                            else
                            {
                                // Not verified: the busy overlay goes, and the form is shown again.
                                await Navigation.GoBack();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure after the account was created, whether in the popup, the
                        // save or the navigation, shows this alert on the main thread and leads to
                        // the login page when it is dismissed.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Alert(new Acr.UserDialogs.AlertConfig()
                            {
                                Message = "Email is incorrect",
                                OkText = "OK",
                                Title = "Something went wrong",
                                OnAction = async () =>
                                {
                                    await Navigation.NavigateTo<LoginPageViewModel>();
                                }
                            });
                        });
                    }

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Something went wrong", $"Email has already been taken", "ok");
                    await Navigation.GoBack();
                }
            }
            catch (Exception ex)
            {
                _ = ex;
                // Failures from the sign-in call itself, or from the dialogs in the else branch,
                // end by going back.
                await Navigation.GoBack();
            }
        }
        /// <summary>
        /// Copies the brand, email, user type and logo into App for this session and into
        /// Preferences so they last beyond it. The user type and logo come from _businessOwner, so
        /// the record must be filled first.
        /// </summary>
        private void SetPreferences()
        {
            App.BrandName = this.BrandName;
            App.UserEmail = this.Email;
            Preferences.Set("BrandName", $"{App.BrandName}");
            Preferences.Set("UserEmail", $"{App.UserEmail}");
            App.CurrentUserType = _businessOwner.UserType.ToString();
            App.EmptyLogo = _businessOwner.Logo;
            Preferences.Set("UserType", $"{App.CurrentUserType}");
            Preferences.Set("EmptyLogo", $"{App.EmptyLogo}");

        }
        private void GetUserTypes()
        {
            // The choices are the two SelectedUserType items with Ids 0 and 1.
            UserTypesListList = new ObservableCollection<SelectedUserType>
            {
        new SelectedUserType { Id = 0, UserType = "Business Owner" },
        new SelectedUserType { Id = 1, UserType = "Business Owner & Rider" }

    };
        }
        public void GoBackClicked()
        {
            Navigation.GoBack();
        }
        public override void Init()
        {
            // Records an analytics event when the page is initialised.
            AnalyticsService.TrackEvent("Entry Detail Page", new Dictionary<string, string> { { "Sign Up", "Signed up yet?" } });
        }
    }
}
