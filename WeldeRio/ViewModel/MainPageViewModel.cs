/*
 * Holds a back command that opens a file-picker popup sheet. It also has a Test method that sends
 * a fixed reject push message through PushNotificationService.
 */
using IxmeNex.Services;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using WeldeRio.Views;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class MainPageViewModel : BaseViewModel
    {
        private INavigationService Navigation;
        public Command GoBackCommand { get; set; }
        private IPushNotificationService _pushNotificationService;
        public MainPageViewModel(INavigationService navigation, IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            GoBackCommand = new Command(GoBackClicked);
        }
        public async void Test()
        {
            // Test creates its own PushNotificationService instead of receiving one. It sends a
            // two-entry payload, a colour and Response set to Reject, together with a file opened
            // from the app package.
            _pushNotificationService = new PushNotificationService();
            var token = "<device-token>";
            Dictionary<string, string> pushMessage = new Dictionary<string, string>();
            pushMessage.Add("color", "#000000");
            pushMessage.Add("Response", "Reject");
            try
            {
                var file = await FileSystem.OpenAppPackageFileAsync("deliveryetropolisfirebaseadminsdk.json");
                _pushNotificationService.Reject(token, pushMessage, file);
            }
            catch (Exception e)
            {
                // Failures opening the package file or sending the message are only written to the
                // console.
                Console.WriteLine(e);
            }
        }
        private void GoBackClicked(object obj)
        {
            // Opens FilePickerActionSheet as a popup through the Rg.Plugins.Popup navigation
            // extension, without awaiting it.
            Application.Current.MainPage.Navigation.PushPopupAsync(new FilePickerActionSheet());

        }

    }
}
