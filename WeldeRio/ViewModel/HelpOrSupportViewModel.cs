/*
 * Backs a help or support screen whose one action returns to the previous page. The constructor
 * throws ArgumentNullException for any null dependency, then binds GobackCommand to GobackClicked,
 * which calls Navigation.GoBack.
 */
using System;
using IxmeNex.Services;
using IxteNex.Repository;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class HelpOrSupportViewModel : BaseViewModel
    {
        private IAuthService _authService;

        private IBusinessOwnersRepository _businessOwnersRepository;

        /// <summary>
        /// A public field, not a property, so assigning it raises no change notification; the
        /// constructor sets it once.
        /// </summary>
        public INavigationService Navigation;

        private IRiderRepository _riderRepository;

        public Command GobackCommand { get; set; }
       
        public HelpOrSupportViewModel(IAuthService authService,
            IBusinessOwnersRepository businessOwnersRepository,
            INavigationService navigation,
            IRiderRepository riderRepository, IAnalyticsService analyticsService) : base(analyticsService)
        {
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));

            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));

            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));

            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            

            // No CanExecute delegate is given, so the command is always enabled.
            GobackCommand = new Command(GobackClicked);
        }

        private void GobackClicked()
        {
            Navigation.GoBack();
        }
    }
}
