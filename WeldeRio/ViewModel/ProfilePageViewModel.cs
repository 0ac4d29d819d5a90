/*
 * Shows the signed-in business owner's email, name, phone and a masked password taken from App,
 * and saves one field at a time. The view sets Title to pick the field and Text to the new value,
 * then calls Update, which dispatches on Title to one of four update methods. Each method checks
 * Text and writes a BusinessOwners object, holding the user id and the changed field, to the
 * repository. It then copies the new value into App and the shown property and clears Text. Email
 * and password changes also go to the auth service.
 */
using IxmeNex.Services;
using IxteNex.Repository;
using IxteNex.Users;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class ProfilePageViewModel : BaseValidationViewModel<string>
    {
        private INavigationService _navigation;
        private IAuthService _authService;
        private readonly Rider rider;
        private string email;
        private string _name;
        private string phoneNumber;
        private string title;
        private string password;
        /// <summary>
        /// This object is reused across updates. Each method sets Id and its own field, so fields
        /// set by earlier updates stay on the object and are written again.
        /// </summary>
        private BusinessOwners businessOwner;
        private readonly IBusinessOwnersRepository _bOwnerRepository;
        private string text;
        private string _placeholder;
        private Color _placeholderColor;

        public Command GobackCommand { get; set; }
        public int MinimunLenght { get; set; }
        public int MaximunLenght { get; set; }
        /// <summary>
        /// Set true by the Name, PhoneNumber and Password setters, including when the constructor
        /// runs them. It raises no change notification.
        /// </summary>
        public bool IsEnabled { get; set; }
        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged("Email");
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                IsEnabled = true;

            }
        }
        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
                IsEnabled = true;

            }
        }
        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged("Password");
                IsEnabled = true;

            }
        }
        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }
        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }
        public string Placeholder
        {
            get => _placeholder;
            set
            {
                _placeholder = value;
                OnPropertyChanged("Placeholder");
            }
        }
        public Color PlaceholderColor
        {
            get => _placeholderColor;
            set
            {
                _placeholderColor = value;
                OnPropertyChanged("PlaceholderColor");
            }
        }

        /// <summary>
        /// All three services are required, and the constructor then fills the shown fields from
        /// App.
        /// </summary>
        public ProfilePageViewModel(INavigationService navigationService, IAuthService authService,
            IAnalyticsService analyticsService, IBusinessOwnersRepository bOwnerRepository)
            : base(analyticsService)
        {
            _navigation = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _bOwnerRepository = bOwnerRepository ?? throw new ArgumentNullException(nameof(bOwnerRepository));
            GobackCommand = new Command(GobackClicked);

            businessOwner = new BusinessOwners();
            BusinessOwnerDetails();
            
        }

        /// <summary>
        /// Password shows a fixed mask, because no stored password is read.
        /// </summary>
        private void BusinessOwnerDetails()
        {
            Email = App.BOwnerEmail;
            Name = App.BusinessRegName;
            Password = "********";
            PhoneNumber = App.UserPhoneNumber;
        }

        public void GobackClicked()
        {
            _navigation.GoBack();
        }

        public async void Update()
        {
            // Titles must match exactly, including the colon and trailing space, and any other
            // Title does nothing. Each update's exceptions are caught and written to the console.
            switch (Title)
            {
                case "Enter Email: ":
                    try
                    {
                        await EmailUpdate();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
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
            // The name shown is the business's registered name.
            if (string.IsNullOrWhiteSpace(Text))
                return;
            // The name is saved before App and the shown Name change. A failed write leaves both
            // as they were, keeps Text, and the exception reaches Update's catch.
            businessOwner.Id = App.CurrentUserId;
            businessOwner.BusinessRegisteredName = Text;
            await _bOwnerRepository.UpdateAsync(businessOwner);
            App.BusinessRegName = Text;
            Name = App.BusinessRegName;
            Text = string.Empty;
        }

        private async Task PhoneNumberUpdate()
        {
            try
            {
                MinimunLenght = 8;
                var check = false;
                // check changes only inside the lambda, so it stays false unless Validate runs it.
                // The phone must be longer than MinimunLenght: 8 characters fails and 9 passes.
                Validate(() => check = !string.IsNullOrWhiteSpace(Text) && Text.Length > MinimunLenght,
                    "phone is required.", $"{nameof(PhoneNumberUpdate)}");
                if (!check)
                {
                    return;
                }

                businessOwner.Id = App.CurrentUserId;
                businessOwner.PhoneNumber = Text;
                await _bOwnerRepository.UpdateAsync(businessOwner);
                App.UserPhoneNumber = Text;
                PhoneNumber = App.UserPhoneNumber;
                Text = string.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async Task PasswordUpdate()
        {
            bool check = false;
            try
            {
                // The accepted length is 8 to 20 characters, above MinimunLenght of 7 and at most
                // MaximunLenght of 20. As with the phone, the outcome is read from check, not from
                // Validate.
                Validate((() =>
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
                }), "Password is required", $"{nameof(PasswordUpdate)}");


                if (check)
                {
                    businessOwner.Id = App.CurrentUserId;
                    // The sign-in service keeps the password; the record holds none.
                    businessOwner.Password = string.Empty;

                    // The shown value goes back to the mask, so the new password is never
                    // displayed.
                    Password = "********";
                    IsEnabled = true;
                }
                else
                {
                    return;
                }

                // The auth service is updated first. If it throws, the repository write and the
                // clearing of Text are skipped, and the exception is written to the console.
                await _authService.UpdatePasswordAsync(Text);
                await _bOwnerRepository.UpdateAsync(businessOwner);
                Text = string.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async Task EmailUpdate()
        {
            bool check;
            MailAddress addr = null;
            try
            {
                Validate((() =>
                    {
                        try
                        {
                            check = !string.IsNullOrWhiteSpace(Text);
                            if (check)
                            {
                                addr = new MailAddress(Text ?? "");
                                return check = addr.Address == (Text ?? "");
                            }

                            return check;
                        }
                        catch
                        {
                            return false;
                        }
                    }),
                    "Email must be provided.", $"{nameof(EmailUpdate)}");
                businessOwner.Id = App.CurrentUserId;
                businessOwner.EmailAddress = addr.Address;

                Email = addr.Address;



                // The auth service is updated before the repository, and App.BOwnerEmail changes
                // only after both succeed.
                await _authService.UpdateEmailAsync(Text);
                await _bOwnerRepository.UpdateAsync(businessOwner);
                App.BOwnerEmail = Email;
                Text = string.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

    }
}
