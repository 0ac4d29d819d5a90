/*
 * Backs the business owner's home screen. The constructor reads the brand name and logo from App
 * and wires the log-out and support commands. The remaining public methods either ask the
 * navigation service to open another view model's page or open the phone dialer on a fixed support
 * number. Dialer failures and failures when opening earnings are logged through the base class
 * AnalyticsService instead of being thrown. Logging out leaves the page only when the auth service
 * reports that sign-out succeeded.
 */
using IxmeNex.Services;
using IxteNex.Repository;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
   public class BusinessOwnerHomePageViewmodel:BaseViewModel
    {
        IRiderRepository _riderRepository;
        IBusinessOwnersRepository _businessOwnersRepository;
        IAuthService _authService;
        INavigationService _navigation;
        /// <summary>
        /// Set by DisplayBadgeAnimation: true whenever BadgeCount is non-zero, false when it is
        /// zero.
        /// </summary>
        public bool AutoHide { get; set; }
        public int BadgeCount { get; set; }
        public Command LogOutCommand { get; set; }
        public Command SupportCommand { get; set; }
        public ImageSource UserLogo { get; set; }
        string _brandName;
        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public string BrandName {
            get { return _brandName; }
            set
            {
                _brandName = value;
                OnPropertyChanged(nameof(BrandName));
            }
        }

        public BusinessOwnerHomePageViewmodel(
            INavigationService navigation,
            IAuthService authService,
            IBusinessOwnersRepository businessOwnersRepository,
            IAnalyticsService analyticsService)
            :base(analyticsService)
        {
            _navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
          
            LogOutCommand = new Command(Logout);
            SupportCommand = new Command(SupportCommandClicked);
            // Brand name and logo are read from App once, at construction, so later reassignments
            // of App.BrandName or App.UserLogo do not reach this view model.
            BrandName = App.BrandName;
            UserLogo = App.UserLogo;
        }

        public void SupportCommandClicked()
        {
            var country_code = "+234";
            var Number = "01234567890";
            // Remove(0, 1) drops the first character of the local number before the country code
            // is prepended: "+234" with "01234567890" gives "+2341234567890".
            var contact = string.Concat(country_code, Number.Remove(0, 1));

            // Any failure from Open is logged and not rethrown. The catch blocks are tried in
            // order, so the general Exception handler only sees what the two specific ones do not
            // match.
            try
            {
                PhoneDialer.Open(contact);
            }
            catch (ArgumentNullException anEx)
            {
                // Number was null or white space
                AnalyticsService.TrackError(anEx, new Dictionary<string, string> {
                    { "Method", "BusinessOwnerHomePageViewmodel.HelpOrSupport()" },
                });
            }
            catch (FeatureNotSupportedException ex)
            {

                AnalyticsService.TrackError(ex, new Dictionary<string, string> {
                    { "Method", " Phone Dialer is not supported on this device" }
                });
            }
            catch (Exception ex)
            {

                AnalyticsService.TrackError(ex, new Dictionary<string, string> {
                    { "Method", " Other Error has occurred" }
                });

            }
        }

        /// <summary>
        /// Zero clears AutoHide and returns early; any other count, including a negative one, sets
        /// it.
        /// </summary>
        void DisplayBadgeAnimation()
        {
            if (BadgeCount == 0)
            {
                AutoHide = false;
                return;
            }
            AutoHide = true;
        }

        public async void AddRider()
        {
           
            await _navigation.NavigateTo<RegisterRidersViewModel>();
        }

        public async void Profile()
        {
            await _navigation.NavigateTo<ProfilePageViewModel>();
        }

        public void Orders()
        {
        }

        /// <summary>
        /// Unlike the other navigation methods here, a failed navigation is caught and logged, so
        /// it does not leave this async void method.
        /// </summary>
        public async void Profit()
        {
            try
            {
                await _navigation.NavigateTo<EarningsViewModel>();
            }
            catch (Exception ex)
            {

                AnalyticsService.TrackError(ex, new Dictionary<string, string> {
                    { "Method", "other error has occurred" }
                });

            }
            
        }

        public async void Riders()
        {
            await _navigation.NavigateTo<ListOfRidersViewmodel>();
        }

        /// <summary>
        /// SignOut's boolean result gates the navigation: on false the user stays on this page and
        /// nothing is shown.
        /// </summary>
        public async void Logout()
        {
            if (_authService.SignOut())
            {
                await _navigation.NavigateTo<LoginPageViewModel>();
            }
        }

        /// <summary>
        /// Dials the same number, with the same error handling, as SupportCommandClicked; only
        /// SupportCommandClicked is attached to a command in this class.
        /// </summary>
        public void HelpOrSupport()
        {
            var country_code = "+234";
            var Number = "01234567890";
            var contact = string.Concat(country_code, Number.Remove(0, 1));

            try
            {
                PhoneDialer.Open(contact);
            }
            catch (ArgumentNullException anEx)
            {
                // Number was null or white space
                AnalyticsService.TrackError(anEx, new Dictionary<string, string> {
                    { "Method", "BusinessOwnerHomePageViewmodel.HelpOrSupport()" },
                });
            }
            catch (FeatureNotSupportedException ex)
            {

                AnalyticsService.TrackError(ex, new Dictionary<string, string> {
                    { "Method", " Phone Dialer is not supported on this device" }
                });
            }
            catch (Exception ex)
            {

                AnalyticsService.TrackError(ex, new Dictionary<string, string> {
                    { "Method", " Other Error has occurred" }
                });

            }
        }
    }
}
