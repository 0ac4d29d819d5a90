/*
 * Entry screen whose commands only navigate: Emaillogin opens the email login page and
 * RegisterCommand opens sign-up. The constructor requires navigation and the business-owner
 * repository, and stores the auth service as given.
 */
using IxmeNex.Services;
using IxteNex.Repository;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class LoginPageViewModel : BaseViewModel
    {
        IBusinessOwnersRepository _businessOwnersRepository;
        private IAuthService _authService;
        public INavigationService Navigation { get; set; }
        public Command Emaillogin { get; set; }
        public Command GoogleloginCommand { get; set; }
        public Command RegisterCommand { get; set; }
        public Command ChangeCountryCommand { get; set; }
        public Command NextCommand { get; set; }

        public LoginPageViewModel(INavigationService navigationService, IAuthService authService, IBusinessOwnersRepository businessOwnersRepository, IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            Navigation = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            _authService = authService;

            Emaillogin = new Command(GotoEmailLoginPageClicked);
            RegisterCommand = new Command(GotoSignUpPageCommandClicked);
        }

        public void GotoSignUpPageCommandClicked()
        {
            // Starts navigation to the sign-up page and returns without waiting for it to finish.
            Navigation.NavigateTo<SignUpEmailViewModel>();
        }

        private async void GotoEmailLoginPageClicked()
        {
            await Navigation.NavigateTo<LoginEmailPageViewModel>();
        }
    }
}
