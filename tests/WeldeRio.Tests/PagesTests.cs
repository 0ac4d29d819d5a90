using System;
using System.Collections.Generic;
using System.Linq;
using WeldeRio.Host;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using WeldeRio.Views;
using Xamarin.Forms;
using Xunit;

namespace WeldeRio.Tests
{
    public class PagesTests
    {
        [Fact]
        public void EveryPageIsCreatedWithItsViewModel()
        {
            Platform.Start();
            var expected = new Dictionary<Type, Type>
            {
                [typeof(MainPage)] = typeof(MainPageViewModel),
                [typeof(LoginPage)] = typeof(LoginPageViewModel),
                [typeof(LoginEmailPage)] = typeof(LoginEmailPageViewModel),
                [typeof(SignUpEmail)] = typeof(SignUpEmailViewModel),
                [typeof(ResetPasswordPage)] = typeof(ResetPasswordViewModel),
                [typeof(VerifyPhoneNumber)] = typeof(NewPasswordViewModel),
                [typeof(InformationPage)] = typeof(InformationPageViewModel),
                [typeof(BusinessOwnerHomePage)] = typeof(BusinessOwnerHomePageViewmodel),
                [typeof(RegisterRiders)] = typeof(RegisterRidersViewModel),
                [typeof(ListOfRiders)] = typeof(ListOfRidersViewmodel),
                [typeof(EarningsPage)] = typeof(EarningsViewModel),
                [typeof(ProfilePage)] = typeof(ProfilePageViewModel),
                [typeof(HelpOrSupport)] = typeof(HelpOrSupportViewModel),
                [typeof(Start)] = typeof(StartViewmodel),
                [typeof(ScheduledDelivery)] = typeof(ScheduleDeliveryViewModel),
                [typeof(ScanQrCode)] = typeof(ScanQrCodeViewModel),
                [typeof(ScheduledTripsHistory)] = typeof(ScheduledTripsHistoryViewModel),
                [typeof(TransportRegistration)] = typeof(TransportRegisterationViewmodel),
                [typeof(RiderProfilePage)] = typeof(RiderProfilePageViewModel),
                [typeof(GeneralSettingsPage)] = typeof(GeneralSettingsPageViewModel),
                [typeof(Wallets)] = typeof(WalletsViewModel),
                [typeof(OrderPage)] = typeof(OrderPageViewModel),
            };

            // Every page of the app, overlays included; those have no view model.
            var pages = typeof(App).Assembly.GetTypes()
                .Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract)
                .OrderBy(t => t.Name)
                .ToList();
            var actual = new Dictionary<Type, Type>();
            var failures = new List<string>();
            foreach (var pageType in pages)
            {
                try
                {
                    var page = (Page)Activator.CreateInstance(pageType);
                    if (page.BindingContext is BaseViewModel viewModel)
                    {
                        actual[pageType] = viewModel.GetType();
                    }
                }
                catch (Exception e)
                {
                    failures.Add(pageType.Name + ": " + e.GetBaseException());
                }
            }

            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
            Assert.Contains(typeof(BusyOverlay), pages);
            Assert.Equal(expected.OrderBy(p => p.Key.Name), actual.OrderBy(p => p.Key.Name));
        }
    }
}
