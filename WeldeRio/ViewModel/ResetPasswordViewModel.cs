/*
 * Lets a user request a password reset by email. Email is bound from the page, and
 * SendInstructionsCommand hands it to the auth service's ResetPassword. The page confirms with an
 * alert and navigates back only if that call completes; any exception is written to the console
 * and the page stays open. GobackCommand only navigates back.
 */
using System;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using IxmeNex.Services;
using IxteNex.Repository;
using IxteNex.Users;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using SendGrid;
using SendGrid.Helpers.Mail;
using Xamarin.Forms;
using ICommand = System.Windows.Input.ICommand;
using Color = System.Drawing.Color;

namespace WeldeRio.ViewModel
{
    public class ResetPasswordViewModel : BaseValidationViewModel<string>
	{
		private string email;
        private IAuthService _authService;
        private string _brandName;
        private bool _isPasswordResetSent;
        private string _newPassword;
        private string resetResult;

        /// <summary>
        /// new hides base-class members of the same name, so bindings to this type use these.
        /// </summary>
        public new Command BackArrowCommand { get; set; }
        public new Command SendInstructionsCommand { get; set; }

        private string MyresetOtp { get; set; }


        /// <summary>
        /// Setting BrandName also sets MinimunLenght to 8 and passes a non-blank check to Validate.
        /// </summary>
        public string BrandName
        {
            get => _brandName;
            set
            {
                _brandName = value;
                MinimunLenght = 8;
                Validate(
                    () => !string.IsNullOrWhiteSpace(_brandName),
                    "phone is required.",
                    nameof(BrandName));
                OnPropertyChanged(nameof(BrandName));
            }
        }

        public int MinimunLenght { get; set; }

       public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public INavigationService Navigation { get; set; }
        public string EmailValidationMessage { get; set; }
        public new Command GobackCommand { get; set; }

        /// <summary>
        /// navigationService is null-checked; authService is stored as given.
        /// </summary>
        public ResetPasswordViewModel(INavigationService navigationService, IAuthService authService, IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            Navigation = navigationService ?? throw new ArgumentNullException(nameof(navigationService));

		    _authService = authService;
            GobackCommand = new Command(BackArrowCommandClicked);
            SendInstructionsCommand = new Command(ResetPassword); 
            // The mail service's key is the "IxmeNex" setting; a placeholder stands in when it is unset.
            Environment.SetEnvironmentVariable("IxmeNex", Environment.GetEnvironmentVariable("IxmeNex") ?? "SENDGRID_API_KEY_PLACEHOLDER");
        }

	    

        /// <summary>
        /// Async void behind a command. The alert waits for the reset request, and navigation waits
        /// until the alert is dismissed.
        /// </summary>
        private async void ResetPassword()
        {
            try
            {
                
                await _authService.ResetPassword(Email);

                await Application.Current.MainPage.DisplayAlert("Email sent!", "Click the link in your mail to reset password.", "ok");


                await Navigation.GoBack();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }


        /// <summary>
        /// Takes an object because Command passes its command parameter.
        /// </summary>
        private async void BackArrowCommandClicked(object obj)
        {
            await Navigation.GoBack();
        }
    }
}
