/*
 * Lets the user type a new password twice, sends it to the auth service's ResetPassword, then
 * returns to the email login page. UpdatePasswordCommand runs UpdatePassword, and GobackCommand
 * goes to email login without saving. All four constructor dependencies are required and throw
 * ArgumentNullException when null.
 */
using IxmeNex.Services;
using IxteNex.Repository;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class NewPasswordViewModel : BaseViewModel
    {
        private readonly IAuthService _authService;
        private readonly IBusinessOwnersRepository _businessOwnersRepository;
        private readonly INavigationService _navigation;
        private readonly IRiderRepository _riderRepository;
        private string _newPassword;
        private string _confirmNewPassword;

        public string NewPassword
        {
            get => _newPassword;
            set
            {
                _newPassword = value;
                OnPropertyChanged("NewPassword");
            }
        }
        public string ConfirmNewPassword
        {
            get => _confirmNewPassword;
            set
            {
                _confirmNewPassword = value;
                OnPropertyChanged("ConfirmNewPassword");
            }
        }
        public Command UpdatePasswordCommand { get; set; }
        public Command GobackCommand { get; set; }

        public NewPasswordViewModel(IAnalyticsService analyticsService, IAuthService authService,
            IBusinessOwnersRepository businessOwnersRepository, INavigationService navigation,
            IRiderRepository riderRepository) : base(analyticsService)
        {
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _businessOwnersRepository =
                businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            _navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            GobackCommand = new Command(GobackClicked);
            UpdatePasswordCommand = new Command(UpdatePassword);
        }

        private void GobackClicked()
        {
            _navigation.NavigateTo<LoginEmailPageViewModel>();
        }

        private async void UpdatePassword()
        {
            // Both entries must match and be at least 9 characters: "abc123456" twice passes,
            // while an 8-character pair or a mismatch shows the alert below. When both are null,
            // string.Equals is true, but the null-conditional length makes the comparison false,
            // so the alert shows.
            if (string.Equals(NewPassword, ConfirmNewPassword) && NewPassword?.Length >= 9)
            {
                try
                {
                    // The backing field is sent, and it holds the same value as NewPassword.
                    await _authService.ResetPassword(_newPassword);
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Password not reset, try again", "ok");
                }
                finally
                {
                    // Returns to email login, after telling of a failed reset.
                    await _navigation.NavigateTo<LoginEmailPageViewModel>();
                }

            }
            else
            {
                // Shown for mismatched, short or empty entries alike. Nothing is sent and the page
                // stays open.
                await Application.Current.MainPage.DisplayAlert("Error", "Password doesn't match", "ok");
            }
        }
    }
}
