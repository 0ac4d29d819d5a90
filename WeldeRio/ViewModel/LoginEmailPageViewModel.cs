/*
 * Signs a user in with email and password, then loads the matching business-owner or rider record
 * into the static App fields and picks the next page. LoginCommand runs Login, which shows a busy
 * overlay, asks the auth service for a user id, reads the business-owner record for that id and
 * copies its fields to App and Preferences. That record's UserType and Logo choose the route: the
 * information page, the business home page, or the rider path. The rider path also reads the rider
 * record, downloads the profile photo and writes a realtime entry. Failures end in an alert whose
 * OK button navigates to this page again.
 */
using Acr.UserDialogs;
using IxmeNex.Services;
using IxteNex.RealtimeDataModel;
using IxteNex.Repository;
using IxteNex.RealtimeRepository;
using IxteNex.Users;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using WeldeRio.Views;
using IxteNex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class LoginEmailPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by Login, to turn the entered credentials into a user id.
        /// </summary>
        readonly IAuthService _authService;
        /// <summary>
        /// Source of the business-owner record read on every successful login, and of the logo
        /// bytes.
        /// </summary>
        readonly IBusinessOwnersRepository _businessOwnersRepository;
        public INavigationService Navigation;
        private readonly IRiderRepository _riderRepository;
        private string password;
        /// <summary>
        /// Receives the rider's realtime entry at the end of a rider login.
        /// </summary>
        IRiderRealtimeRepository _realtimeRepository;
        private string email;
        public Command NavigateBackCommand { get; set; }
        public Command LoginCommand { get; set; }
        public Command ResetPasswordCommand { get; set; }
        /// <summary>
        /// Needs an uppercase letter, a digit and one of the listed symbols somewhere ahead, then 8
        /// to 20 characters from the allowed set. The pattern has no anchors, so it can match
        /// inside a longer string.
        /// </summary>
        public Regex RegexPassword { get; set; } = new Regex(@"(?=.*[A-Z])(?=.*\d)(?=.*[¡!@#$%*¿?\-_.\(\)])[A-Za-z\d¡!@#$%*¿?\-\(\)&]{8,20}");
        public string PasswordValidationMessage { get; set; }
        public string EmailValidationMessage { get; set; }
        public int MaximunLenght { get; set; }
        public int  MinimunLenght { get; set; }
        /// <summary>
        /// Calling ChangeCanExecute on each edit keeps a bound login button's enabled state in step
        /// with the text.
        /// </summary>
        public string Email { get => email;
            set
            {
                email = value;
                OnPropertyChanged("Email");
                LoginCommand.ChangeCanExecute();
            }
        }
        public string Password { get => password;
            set
            {
                password = value;
                
                OnPropertyChanged("Password");
            } 
        }

        /// <summary>
        /// Navigation and the three repositories are required. A null one throws
        /// ArgumentNullException before any command is created.
        /// </summary>
        public LoginEmailPageViewModel(INavigationService navigationService, IAuthService authService,
            IBusinessOwnersRepository businessOwnersRepository, IRiderRepository riderRepository, IRiderRealtimeRepository realtimeRepository, IAnalyticsService analyticsService) : base(analyticsService)
        {
            Navigation = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _authService = authService;
            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            _realtimeRepository = realtimeRepository ?? throw new ArgumentNullException(nameof(realtimeRepository));
           
            LoginCommand = new Command(LoginClicked);
            NavigateBackCommand = new Command(GobackClicked);
            ResetPasswordCommand = new Command(ResetPasswordClicked);


            
        }


        private async void ResetPasswordClicked(object obj)
        {
            await Navigation.NavigateTo<ResetPasswordViewModel>();
        }

        private async void GobackClicked()
        {
            await Navigation.GoBack();
               
        }

        private void LoginClicked()
        {
            Login();
        }

        /// <summary>
        /// This method is async void, so the command never sees its exceptions. The two catch
        /// blocks below turn failures into alerts instead.
        /// </summary>
        private async void Login()
        {
           try
            {
                // The push task is discarded, so the delay and the login request go ahead without
                // waiting for the overlay push to finish.
                _ = Application.Current.MainPage.Navigation.PushAsync(new BusyOverlay());
                await Task.Delay(1000);


                // Any exception up to and including this call reaches the outer catch and shows
                // the connection alert, whatever its cause.
                var userId = await _authService.LoginEmailAsync(Email, Password);
                try
                {
                    _ = Application.Current.MainPage.Navigation.PushAsync(new BusyOverlay());

                    // The auth service returning an empty id is treated as rejected credentials
                    // and shows the check-email alert.
                    if (userId != string.Empty)
                    {
                        // App.CurrentUserId is read again when the rider's realtime entry is
                        // built. UserID is kept in Preferences beyond this session.
                        App.CurrentUserId = userId;
                        Preferences.Set("UserID", App.CurrentUserId ?? "");

                        // This record is read for every user type. If the lookup throws, or
                        // returns null so that the next line throws, the inner catch shows the
                        // incorrect-credentials alert.
                        var businessOwner = await _businessOwnersRepository.FindByID(userId);

                        App.CurrentUserType = businessOwner.UserType.ToString();


                        App.EmptyLogo = businessOwner.Logo;
                        App.BrandName = businessOwner.BrandName;
                        App.BusinessRegName = businessOwner.BusinessRegisteredName;
                        App.BOwnerEmail = businessOwner.EmailAddress;
                        App.UserPhoneNumber = businessOwner.PhoneNumber;

                        // Runs before the rider branch, which saves them again with the rider's values.
                        SetPrefrences();

                        // A BusinessOwners user with a blank Logo goes to the information page,
                        // which receives the record. Any user with a Logo downloads it and goes to
                        // the business home page. A blank Logo with any other user type takes the
                        // rider path.
                        if (businessOwner.UserType == UserTypes.BusinessOwners && string.IsNullOrWhiteSpace(businessOwner.Logo))
                        {
                            await Navigation.NavigateTo<InformationPageViewModel, BusinessOwners>(businessOwner);
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(businessOwner.Logo))
                            {
                                // The Logo value is passed as the document reference. Each time
                                // the image source opens its stream, the returned bytes are
                                // wrapped in a new MemoryStream.
                                var businessOwnersLogo = await _businessOwnersRepository.DownloadDocument(businessOwner.Logo);
                                App.UserLogo = ImageSource.FromStream(() => new MemoryStream(businessOwnersLogo));
                                await Navigation.NavigateTo<BusinessOwnerHomePageViewmodel>();
                            }
                            else
                            {
                                // This overwrites CurrentUserType, BusinessRegName and
                                // UserPhoneNumber, which were set from the business-owner record
                                // above.
                                var rider = await _riderRepository.FindByID(userId);
                                App.CurrentUserType = rider.UserType.ToString();
                                App.BusinessRegName = rider.Owner;
                                App.BusinessOwnerId = rider.OwnerId;
                                App.RiderFullName = rider.FullName;
                                App.UserEmail = rider.EmailAddress;
                                App.TransportType = rider.TransportType;
                                App.UserPhoneNumber = rider.PhoneNumber;
                                 App.VehicleRegNumber = rider.TransportRegisterationNumber;
                                App.TransportColor = rider.TransportColor;
                                App.RiderImageFullPath = rider.ProfilePhoto;
                                SetPrefrences();
                                string url = rider.ProfilePhoto;
                                // The photo download and the realtime write share one catch. A
                                // failure is only reported to analytics, and navigation to the
                                // start page still happens.
                                try
                                {
                                    var riderProfilePhoto = await _riderRepository.DownloadDocument(url);

                                    // A null download leaves App.RiderProfilePhoto unchanged.
                                    if (riderProfilePhoto != null)
                                    {
                                        App.RiderProfilePhoto = ImageSource.FromStream(() => new MemoryStream(riderProfilePhoto));
                                    }
                                      // Coordinates start as empty strings. Id, device token and
                                      // region come from App, and the transport type comes from
                                      // the rider record.
                                      RiderRealtimeData riderRealtimeData = new RiderRealtimeData
                                    {
                                        Id = App.CurrentUserId,
                                        DeviceToken = App.DeviceToken,
                                        Latitude = "",
                                        Longitude = "",
                                        AdministrativeLevel1 = App.AdministrativeLevel1,
                                        TransportType = rider.TransportType,
                                    };
                                    await _realtimeRepository.UpdateAsync(riderRealtimeData, App.IdToken);
                                }
                                catch (Exception e)
                                {
                                    AnalyticsService.TrackError(e, new Dictionary<string, string>{{"Method", "Login()"}});
                                }
                               
                                await Navigation.NavigateTo<StartViewmodel>();
                            } 
                        }
                    }
                    else
                    {
                        // Pressing OK navigates to this view model's page again.
                        UserDialogs.Instance.Alert(new AlertConfig
                        {
                            Message = "Something went wrong, check email or password",
                            OkText = "OK",
                            Title = "Error",
                            OnAction = async () => { await Navigation.NavigateTo<LoginEmailPageViewModel>(); }
                        });
                    }
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.Alert(new AlertConfig
                    {
                        Message = "Email or Password is incorrect",
                        OkText = "OK",
                        Title = "Something went wrong",
                        OnAction = async () => { await Navigation.NavigateTo<LoginEmailPageViewModel>(); }
                    });
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(new AlertConfig
                {
                    Message = "Check your internet connection",
                    OkText = "OK",
                    Title = " 📶❌ ",
                    OnAction = async () => { await Navigation.NavigateTo<LoginEmailPageViewModel>(); } 
                });
                return;
            }

        }

        /// <summary>
        /// Saves five App fields under fixed keys, writing null strings as empty strings. EmptyLogo
        /// goes through interpolation, which also yields an empty string for null. It is called
        /// once per login and again on the rider path, so the last call's values remain.
        /// </summary>
        private static void SetPrefrences()
        {
            Preferences.Set("UserType", App.CurrentUserType ?? "");
            Preferences.Set("EmptyLogo", $"{App.EmptyLogo}");
            Preferences.Set("BrandName", App.BrandName ?? "");
            Preferences.Set("UserEmail", App.UserEmail ?? "");
            Preferences.Set("BusinessRegName", App.BusinessRegName ?? "");
        }
    }
}
