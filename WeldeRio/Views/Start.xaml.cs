/*
 * Code-behind for a rider's start page that shows a map, a side menu, an online switch and a popup
 * offering an incoming order. The constructor resolves the view model and may open the order popup
 * at once, based on App.OrderNum and App.IsInForeground. Turning the switch on runs the location
 * lookup, which feeds the view model, App.RiderLocationLat/Lng and a map pin. The Enabled field
 * set by the switch gates the start-time dialog. The shared CancellationTokenSource lets
 * OnDisappearing cancel a pending GPS fix.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Plugin.FirebasePushNotification;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using Geolocation = Xamarin.Essentials.Geolocation;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Start : ContentPage
    {
        /// <summary>
        /// Set true whenever the switch handler or the order popup runs, and false only when the
        /// switch is turned off; StartSchedule reads it to decide between the confirm dialog and
        /// the offline alert.
        /// </summary>
        public bool Enabled;
        CancellationTokenSource cts;
        /// <summary>
        /// Yields null if BindingContext is not a StartViewmodel, so every member that uses it
        /// relies on the constructor having set the context first.
        /// </summary>
        private StartViewmodel _viewModel => BindingContext as StartViewmodel;
        public Start()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<StartViewmodel>();
            VisualStateManager.GoToState(goback, "BackBttnInvisible");
            // Must follow the BindingContext assignment, because PopOrderPopup calls into
            // _viewModel.
            PopOrderPopup();
        }

        /// <summary>
        /// Puts the rider online and shows the order popup when an order number is present. The
        /// popup closes itself after 20 seconds in the foreground and after 10 seconds otherwise.
        /// With no order number it only runs the close animation.
        /// </summary>
        private void PopOrderPopup()
        {
            // This test uses a plain null check, so an empty or whitespace order number still
            // takes this branch while the app is in the foreground.
            if (App.OrderNum != null && App.IsInForeground == true)
            {

                Enabled = true;
                _viewModel.OnToggled();
                switchX.IsToggled = true;
                VisualStateManager.GoToState(Buttn, "WhenDropOffAdded");

                if (Device.RuntimePlatform == "iOS")
                {
                    try
                    {
                        SearchOrderPopUp();
                        // A timer callback returning false runs once, so the popup closes a single
                        // time after 20 seconds and pending push notifications are cleared with
                        // it.
                        Device.StartTimer(TimeSpan.FromSeconds(20), () =>
                        {
                            CloseSearchOrderPopUp();
                            CrossFirebasePushNotification.Current.ClearAllNotifications();
                            return false;
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }

                }
                else
                {
                    try
                    {
                        SearchOrderPopUp();
                        Device.StartTimer(TimeSpan.FromSeconds(20), () =>
                        {
                            CloseSearchOrderPopUp();
                            CrossFirebasePushNotification.Current.ClearAllNotifications();
                            return false;

                        });
                        // Only this branch passes App.DeviceToken to the view model; on iOS the
                        // token is not copied here.
                        _viewModel.DeviceToken = App.DeviceToken;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
            }

            else if (!String.IsNullOrWhiteSpace(App.OrderNum) && App.IsInForeground == false)
            {
                Enabled = true;
                _viewModel.OnToggled();
                switchX.IsToggled = true;
                SearchOrderPopUp();
                Device.StartTimer(TimeSpan.FromSeconds(10), () =>
                {
                    CloseSearchOrderPopUp();
                    CrossFirebasePushNotification.Current.ClearAllNotifications();
                    return false;
                });


            }
            else
            {
                CloseSearchOrderPopUp();
            }

        }
        /// <summary>
        /// Check the phone's GPS facility
        /// </summary>
        public bool IsLocationAvailable()
        {
            if (!CrossGeolocator.IsSupported)
                return false;

            return CrossGeolocator.Current.IsGeolocationAvailable;

        }

        private void MenuTapped(object sender, EventArgs e)
        {
            OpenMenu();
        }

        private void OpenMenu()
        {
            MenuGrid.IsVisible = true;
            Action<double> callback = input => MenuView.TranslationX = input;
            // Slides the menu from -300 to 0 over 300 ms at 16 ms frames. Animate returns at once,
            // which is why the grid is made visible before it starts.
            MenuView.Animate("anim", callback, -300, 0, 16, 300, Easing.CubicInOut);
        }

        private void CloseMenu()
        {
            Action<double> callback = input => MenuView.TranslationX = input;
            MenuView.Animate("anim", callback, 0, -300, 16, 300, Easing.CubicInOut);
            // Runs right after the slide-out starts rather than after it ends, so the grid is
            // hidden while the menu is still moving.
            MenuGrid.IsVisible = false;

        }
        private void BoxViewTapped(object sender, EventArgs e)
        {
            CloseMenu();
        }

        private void BarcodeTapped(object sender, EventArgs e)
        {
        }
        private void DeliveryScheduleTapped(object sender, EventArgs e)
        {
        }

        private void Toggled(object sender, ToggledEventArgs e)
        {
            OnToggledAction();
        }
        /// <summary>
        /// Called on every switch change, whether on or off. It starts the location lookup and
        /// always calls OnToggled. Turning the switch off resets the button state, Enabled and
        /// Status.
        /// </summary>
        void OnToggledAction()
        {

            try
            {

                // GetLocationAndAddress is async void and not awaited. The lines below resume once
                // it reaches its first incomplete await, so the pin it adds normally arrives after
                // this Clear.
                GetLocationAndAddress();
                map.Pins.Clear();
                Enabled = true;
                _viewModel.OnToggled();

                if (switchX.IsToggled == true)
                {
                    VisualStateManager.GoToState(Buttn, "WhenDropOffAdded");

                }
                else
                {
                    VisualStateManager.GoToState(Buttn, "Normal");
                    Enabled = false;
                    _viewModel.Status = "Offline";
                    map.Pins.Clear();


                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"On toggled Exception is {e}");

            }
        }

        private void StartSchedule(object sender, EventArgs e)
        {

            if (Enabled == true)
            {

                // The time is captured once, so the dialog text and the stored ResumptionTime hold
                // the same value. Interpolation formats it with the current culture.
                var startTime = DateTimeOffset.UtcNow.LocalDateTime;


                VisualStateManager.GoToState(Buttn, "WhenDropOffAdded");
                UserDialogs.Instance.Confirm(new ConfirmConfig()
                {
                    Message = "Your start time is now \n " + $"{startTime}",
                    OkText = "Yes, please",
                    CancelText = "No, thank you",
                    Title = "Start Time",
                    OnAction = confirmed =>
                    {
                        // ResumptionTime is set only on OK; cancelling leaves the earlier value in
                        // place.
                        if (confirmed)
                        {

                            _viewModel.ResumptionTime = $"{startTime}";
                        }

                    }

                });

            }
            else
            {
                DisplayAlert("Offline", "You are currently offline. Use the switch button at the top left conner to come online", "ok");
            }
        }


        private void GobackTapped(object sender, EventArgs e)
        {
            Buttn.IsVisible = true;
            VisualStateManager.GoToState(menu, "MenuVisible");
            VisualStateManager.GoToState(goback, "BackBttnInvisible");
            CloseSearchOrderPopUp();
        }

        private void SearchOrderPopUp()
        {
            findingOrderGrid.IsVisible = true;
            Action<double> callback = input => findingOrderView.TranslationY = input;
            // Slides the popup up from 120 units below its resting place over 300 ms.
            findingOrderView.Animate("anim", callback, 120, 0, 16, 300, Easing.CubicInOut);
        }

        private void CloseSearchOrderPopUp()
        {
            Action<double> callback = input => findingOrderView.TranslationY = input;
            findingOrderView.Animate("anim", callback, 0, -300, 16, 350, Easing.CubicInOut);
            findingOrderGrid.IsVisible = false;

        }

        /// <summary>
        /// Waits for a GPS fix, then for the view model's address lookup. It drops a pin at the
        /// view model's coordinates and moves the map there. If the fix failed, the coordinates are
        /// whatever the view model already held.
        /// </summary>
        private async void GetLocationAndAddress()
        {
            try
            {
                await GetCurrentLocation();

                await GetAddress();

                var pin = new Pin
                {
                    Type = PinType.Place,
                    Label = "Rider",
                    Address = _viewModel.CurrentLocationAddress,
                    Position = new Position(_viewModel.Latitude, _viewModel.Longitude),
                    Rotation = 33.3f,
                    Tag = "id_tokyo",

                };
                map.Pins.Add(pin);

                // First frames a 5000 m radius around the pin, then jumps the camera to zoom 19 on
                // the same point.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(pin.Position, Distance.FromMeters(5000)));
                CameraPosition cameraUpdate = new CameraPosition(pin.Position, 19);
                await map.MoveCamera(CameraUpdateFactory.NewCameraPosition(cameraUpdate));
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Pin Exception is {ex}");
            }
        }

        /// <summary>
        /// Reads the position only when permission is already granted; otherwise it shows the
        /// rationale alert at most and leaves the coordinates unchanged. It waits up to 10 seconds
        /// at medium accuracy. Any failure is swallowed.
        /// </summary>
        async Task GetCurrentLocation()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>();
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                    {
                        await DisplayAlert("Need Location", "Allow access to use your location", "OK");


                    }

                }
                else if (status == PermissionStatus.Granted)
                {
                    try
                    {
                        GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));

                        // A new source is created for each request and kept in the field so
                        // OnDisappearing can cancel the latest one.
                        cts = new CancellationTokenSource();
                        var location = await Geolocation.GetLocationAsync(request, cts.Token);

                        if (location != null)
                        {
                            _viewModel.Latitude = location.Latitude;
                            _viewModel.Longitude = location.Longitude;
                            // Invariant culture keeps a dot as the decimal separator, e.g. 6.5244
                            // stays "6.5244" whatever the device locale.
                            App.RiderLocationLat = location.Latitude.ToString(CultureInfo.InvariantCulture);
                            App.RiderLocationLng = location.Longitude.ToString(CultureInfo.InvariantCulture);

                        }


                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        protected override void OnDisappearing()
        {
            // Cancels only an outstanding request; an already-cancelled source is left alone.
            if (cts != null && !cts.IsCancellationRequested)
                cts.Cancel();
            base.OnDisappearing();
        }

        /// <summary>
        /// Wraps the view model's location lookup and swallows every exception, so callers continue
        /// to the pin step regardless.
        /// </summary>
        async Task GetAddress()
        {
            try
            {

                await _viewModel.GetLocation();

            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception)
            {
            }
        }
        #region Events
        /// <summary>
        /// The popup closes before the try, so it goes away even if the lookup or command throws.
        /// Notifications are cleared only when both succeed.
        /// </summary>
        async void Accept(object sender, EventArgs e)
        {
            CloseSearchOrderPopUp();
            try
            {
                await _viewModel.GetLocation();
                _viewModel.AcceptCommandClicked();
                CrossFirebasePushNotification.Current.ClearAllNotifications();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Follows the same order as Accept: close the popup, refresh the location, run the reject
        /// command, then clear notifications. A failure stops the sequence silently.
        /// </summary>
        async void Reject(object sender, EventArgs e)
        {
            CloseSearchOrderPopUp();
            try
            {
                await _viewModel.GetLocation();
                _viewModel.RejectCommandClicked();
                CrossFirebasePushNotification.Current.ClearAllNotifications();
            }
            catch (Exception)
            {
            }
        }
        private void ProfileTapped(object sender, EventArgs e)
        {
            _viewModel.ProfileCommandClicked();
        }
        #endregion
    }
}
