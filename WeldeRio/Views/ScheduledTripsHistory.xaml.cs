/*
 * Code-behind for a page whose view model is resolved from the locator. A tap on a row passes that
 * row's barcode to the view model and starts its selected drop-off action. Another tap opens a
 * fixed coordinate in Google Maps if its URL scheme is available, else in the platform map.
 */
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Essentials;

namespace WeldeRio.Views
{
    public partial class ScheduledTripsHistory : ContentPage
    {
        public ScheduledTripsHistory()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<ScheduledTripsHistoryViewModel> ();
        }

        /// <summary>
        /// Cast back from BindingContext; this is null if BindingContext is later set to another
        /// type.
        /// </summary>
        ScheduledTripsHistoryViewModel HistoryViewModel => BindingContext as ScheduledTripsHistoryViewModel;

        void StartJourney (object sender, EventArgs e)
        {
            // The tapped label is in the row's template, so its BindingContext is the row's TempOrder.
            if ((sender as BindableObject)?.BindingContext is Models.TempOrder dropOff)
            {
                // Clearing first leaves only the tapped row's barcode when ExecuteSelectedDropOff
                // runs.
                HistoryViewModel.BarcodeIds.Clear();
                HistoryViewModel.BarcodeIds.Add(dropOff.BarcodeId);
                HistoryViewModel.ExecuteSelectedDropOff();
            }
        }

        void HaveArrived (object sender, EventArgs e)
        {

        }

        async void GotoMap (object sender, EventArgs e)
        {
            var lat = 6.535269696895022;
            var lng = 3.308387954210233;
            var location = new Xamarin.Essentials.Location (lat, lng);
            var canOpen = await Xamarin.Essentials.Launcher.CanOpenAsync ("comgooglemaps://");
            var options = new MapLaunchOptions () { NavigationMode = NavigationMode.Driving, Name = "Jane Doe" };

            if (canOpen)
            {
                // Invariant formatting keeps '.' as the decimal separator in the query whatever
                // the device culture.
                await Launcher.OpenAsync (FormattableString.Invariant ($"comgooglemaps://?q={lat},{lng}({"Jane Doe"})"));
            }
            else
            {

                await Map.OpenAsync (location, options);
            }
        }
    }
}
