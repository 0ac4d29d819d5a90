/*
 * Backs the wallet screen, which offers a single back command that returns to the previous page
 * through the navigation service. Every constructor argument is required, and a null one throws
 * ArgumentNullException before the command is created.
 */
using IxmeNex.Services;
using WeldeRio.Services;
using System;
using Xamarin.Forms;
using IxteNex;
using IxteNex.Users;
using IxteNex.Repository;
using WeldeRio.Models;
using Acr.UserDialogs;
using WeldeRio.ViewModel.Base;

namespace WeldeRio.ViewModel
{
    public class WalletsViewModel : BaseViewModel
    {
        readonly INavigationService Navigation;
        IAuthService _authService;
        private readonly IRiderRepository _riderRepository;

        public Command GobackCommand { get; set; }
        public WalletsViewModel(INavigationService navigation, IAuthService authService, IRiderRepository riderRepository,
           
            IAnalyticsService analyticsService) : base(analyticsService)
        {
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));

            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            GobackCommand = new Command(GobackClicked);

        }
        private void GobackClicked()
        {
            Navigation.GoBack();
        }

    }
}
