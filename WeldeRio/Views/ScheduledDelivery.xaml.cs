/*
 * Code-behind for a delivery page that lets a rider choose a pickup or drop-off, shows an in-page
 * map with a drawn route, and can hand off to the platform maps app. Tap handlers set the
 * pickuptapped and dropOffTapped flags, open the map overlay and draw a route from the current
 * location to the view model's DestPointLat and DestPointLng. HaveArrived reads those flags: for a
 * pickup it confirms the item and checks distance, and for a drop-off it goes to scanning. The
 * itempicked flag, set on pickup, decides whether a drop-off arrival notifies the sender and
 * starts the scan or only closes the map.
 */
using System;
using System.Globalization;
using System.Linq;
using WeldeRio.Models;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduledDelivery : ContentPage
    {
        /// <summary>
        /// Casts BindingContext on every access, so it is null until the constructor assigns the
        /// view model.
        /// </summary>
        private ScheduleDeliveryViewModel _viewModel => BindingContext as ScheduleDeliveryViewModel;
        public bool Enabled;
        public bool itempicked = false;
        bool pickuptapped  ;
        bool dropOffTapped ;
        bool destinationReached;
        System.IO.Stream data;
        public ScheduledDelivery ()
        {
            InitializeComponent ();
            // Must run before any use of _viewModel, because the property reads BindingContext.
            BindingContext = ViewModelLocator.Resolve<ScheduleDeliveryViewModel>();
            _viewModel.CheckInternetAvailability();
        }
        void GobackTapped(object sender, EventArgs e)
        {
            // The back button first closes an open map overlay and only leaves the page when no
            // map is showing.
            if(MapGrid.IsVisible) { CloseMapPage(); return;}
            _viewModel.GobackClicked();
        }
        void StartJourney(object sender, EventArgs e)
        {
            GoToDroppOff(sender);
            GoogleMaps();
        }

        void GoToDroppOff(object sender)
        {
            // The flags switch to drop-off mode before the null check, so HaveArrived treats the
            // tap as a drop-off even if the sender carries no TempOrder.
            pickuptapped = false; dropOffTapped = true;
            // The tapped Grid's BindingContext supplies the order; any other sender type yields
            // null and nothing opens.
            var dropOff = (sender as Grid)?.BindingContext as TempOrder;
            if (dropOff != null) 
            {
                _viewModel.ExecuteSelectedDropOff(dropOff);
                OpenMapPage();
                GotoSelectedLocation();
            }
        }
        void GotoPickupPoint(object sender, EventArgs e)
        {
            try
            {
                // Confirm returns at once, and the map work runs later in OnAction only when the
                // user picks Yes.
                UserDialogs.Instance.Confirm(new ConfirmConfig
                {
                    Title = "Go to Pickup Location?",
                    OkText = "Yes, please",
                    CancelText = "No",

                    OnAction = confirmed =>
                    {
                        if (confirmed)
                        {
                            PickUpMapDirection();
                            GoogleMaps();
                        }
                    }
                });

            }
            catch (Exception) { }
        }

        void PickUpMapDirection()
        {
            // Sets pickup mode and Enabled before opening the map, so a later HaveArrived asks
            // about the picked item.
            _viewModel.PickupBgColor = Color.FromHex("#000000");
            pickuptapped = true;
            Enabled = true;
            OpenMapPage();
            GotoSelectedLocation();
        }
        void OpenExternalMap(object sender, EventArgs e)
        {
            GoogleMaps();
        }

        async void GoogleMaps()
        {
            try
            {
                var origin = await _viewModel.GetCurrentLocation();
                var startLat = origin.Latitude;
                var startLng = origin.Longitude;
                // Throws if the view model has no destination or holds text that is not an
                // invariant-culture number; the catch below logs it.
                var endLat = double.Parse(_viewModel.DestPointLat, CultureInfo.InvariantCulture);
                var endLng = double.Parse(_viewModel.DestPointLng, CultureInfo.InvariantCulture);
                var destination = new Location(endLat, endLng);
                     // The invariant formatting keeps a dot as the decimal separator in the daddr
                     // query whatever the device culture is; other platforms open nothing.
                     if (Device.RuntimePlatform == "iOS")
                {
                     await Launcher.OpenAsync(FormattableString.Invariant($"http://maps.apple.com/?daddr={endLat},{endLng}({_viewModel.Address})"));
                }
                else if (Device.RuntimePlatform == "Android")
                {
                     await Launcher.OpenAsync(FormattableString.Invariant($"http://maps.google.com/?daddr={endLat},{endLng}({_viewModel.Address})"));
                }
            }
            catch (Exception ex)
            {
                // No destination yet, or no fix: nothing to open.
                _viewModel.TrackError(ex);
            }
        }

        async void GotoSelectedLocation()
        {
            // Puts the Buttn control into its EnabledTrue visual state before any route work, even
            // if that work then fails.
            VisualStateManager.GoToState(Buttn, "EnabledTrue");
            try
            {
            
            var origin = await _viewModel.GetCurrentLocation();
            var startLat = origin.Latitude;
            var startLng = origin.Longitude;
            var endLat= double.Parse(_viewModel.DestPointLat, CultureInfo.InvariantCulture);
            var endLng = double.Parse(_viewModel.DestPointLng, CultureInfo.InvariantCulture);
            // Coordinates go out as invariant-culture strings, so a comma-decimal culture cannot
            // turn 51.5 into 51,5.
            var path = await  _viewModel.Direction(startLat.ToString(CultureInfo.InvariantCulture), startLng.ToString(CultureInfo.InvariantCulture),endLat.ToString(CultureInfo.InvariantCulture),endLng.ToString(CultureInfo.InvariantCulture));
            // Clearing first keeps one route on the map, which UpdatePostions relies on when it
            // trims the first polyline.
            map.Polylines.Clear();
            var polylineOptions = new Polyline();
            polylineOptions.StrokeColor = Color.DarkGreen;
            polylineOptions.StrokeWidth = 5;
                        foreach (var item in path)
            {
                polylineOptions.Positions.Add(item);

            }
            map.Polylines.Add(polylineOptions);
            // Centres on the first route point with a half-mile radius; an empty path throws here
            // and lands in the catch.
            map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(polylineOptions.Positions[0].Latitude, polylineOptions.Positions[0].Longitude), Distance.FromMiles(0.5)), true);
                

            //Add Origin Position to Map
            //Default Origin position to build a polyline will be by the first position on the polyline list
            var carPin = new Pin
            {
                Type = PinType.Place,
                Position = new Position(polylineOptions.Positions.First().Latitude, polylineOptions.Positions.First().Longitude),
                Label = App.RiderFullName,
                Tag = string.Empty,
                Rotation = 33.3f,

                Icon = Device.RuntimePlatform == Device.Android ?
            BitmapDescriptorFactory.FromView(new ContentView
            { WidthRequest = 30, HeightRequest = 30, Content =new FFImageLoading.Forms.CachedImage{Source="maptriangle.png", WidthRequest=20, HeightRequest=20 ,Margin = 10,RetryCount=10,RetryDelay = 250,DownsampleToViewSize = true, FadeAnimationEnabled=false,HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit }}  )
                        :
                       BitmapDescriptorFactory.FromView(new Image { Source = "cartopview.png", WidthRequest = 30, HeightRequest = 30 })

            };
            // Added first so UpdatePostions can find the car pin with FirstOrDefault; the
            // destination pin follows.
            map.Pins.Add(carPin);



            //Add Destination Position to Map
            var destinationPin = new Pin
            {
                Type = PinType.Place,
                Position = new Position(polylineOptions.Positions.Last().Latitude, polylineOptions.Positions.Last().Longitude),
                Label = "Destination",
                Tag = string.Empty,
                Rotation = 33.3f,
            
            };
            map.Pins.Add(destinationPin);

            var i = 1;
            // With a path of at least two points, the car pin moves once to the second point,
            // path[1].
            if (path.Count > i)
            {
                UpdatePostions(path[i]);
                i++;
            }

            }
            catch (Exception ex)
            {
                _viewModel.TrackError(ex);
            }
           
        }
        void UpdatePostions(Position position)
        {
            // Returns early only when exactly one pin exists and more than one polyline is on the
            // map.
            if (map.Pins.Count == 1 && map.Polylines != null) { if (map.Polylines?.Count > 1) { return; }; };
            var carPin = map.Pins.FirstOrDefault();
            if(carPin != null)
            {
                // Moves the existing car pin and rebuilds its icon, using the Android triangle
                // image or the top-view car image elsewhere.
                carPin.Position = new Position(position.Latitude, position.Longitude);
                carPin.Icon = Device.RuntimePlatform == Device.Android ?
            BitmapDescriptorFactory.FromView(new ContentView
            {
                WidthRequest = 30,
                HeightRequest = 30,
                Content =  new FFImageLoading.Forms.CachedImage
                {
                    Source = "maptriangle",
                    WidthRequest = 20,
                    HeightRequest = 20,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    Margin = 10,
                    RetryCount=10,
                    RetryDelay = 250,
                    HorizontalOptions=LayoutOptions.Center,
                    FadeAnimationEnabled = false
                }
            })
                        :
                       BitmapDescriptorFactory.FromView(new Image { Source = "cartopview.png", WidthRequest = 30, HeightRequest = 30 });
                // Follows the car at a tighter 200-metre radius than the initial half-mile view.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(carPin.Position, Distance.FromMeters(200)), true);
                // Drops the route's first point so the line starts near the car; with no positions
                // it tries to remove a (0, 0) position instead.
                map.Polylines?.FirstOrDefault()?.Positions?.Remove(map.Polylines?.FirstOrDefault()?.Positions?.FirstOrDefault()??new Position(0.0, 0.0));
            }
            else
            map.Polylines?.FirstOrDefault()?.Positions?.Clear();

        }

        void OpenMapPage()
        {
            MapGrid.IsVisible = true;
            Action<double> anim = input => MapView.TranslationY = input;
            // Slides the map panel by animating TranslationY from 800 to 0 over 800 ms at 16 ms
            // frames.
            MapView.Animate("anim", anim, 800, 0, 16, 800, Easing.CubicInOut, null, null);
        }
        void CloseMapPage()
        {
            // Clears pins so the next GotoSelectedLocation starts without the old car and
            // destination pins.
            map.Pins.Clear();
            Action<double> anim = input => MapView.TranslationY = input;
            MapView.Animate("anim", anim, 800, 0, 16, 800, Easing.CubicInOut, null, null);
            // The grid is hidden right after the animation starts, so the close is not seen
            // sliding.
            MapGrid.IsVisible =false;
        }
        void HaveArrived(object sender, EventArgs e)
        {
            if(pickuptapped)
            {
                UserDialogs.Instance.Confirm(new ConfirmConfig
                {
                    Message = "Has the item been picked up?",
                    OkText = "Yes, please",
                    CancelText = "No",
                    Title = "Item Picked?",

                    OnAction = confirmed =>
                    {
                        // Once set, itempicked stays true, so a later No still runs the arrival
                        // check.
                        if (confirmed) { itempicked = true; }
                        if (itempicked) { CheckWhenDriverArrivePickUpLocation(); }
                    }

                });
            }
            else if (dropOffTapped){ GotoScanner(); }
            
           
           
           
        }
        async void CheckWhenDriverArrivePickUpLocation()
        {
            
            try
            {
                
                var origin = await _viewModel.GetCurrentLocation();
                var startLat = origin.Latitude;
                var startLng = origin.Longitude;
                var endLat = double.Parse(_viewModel.DestPointLat, CultureInfo.InvariantCulture);
                var endLng = double.Parse(_viewModel.DestPointLng, CultureInfo.InvariantCulture);
                var destination = new Location(endLat, endLng);
                var driverpointposition = new Position(origin.Latitude, origin.Longitude);
                // The rider counts as arrived within 0.005 km, which is 5 metres, or when their
                // position equals App.SenderPosition exactly.
                var distance = Location.CalculateDistance(origin, destination, DistanceUnits.Kilometers);
                if (driverpointposition == App.SenderPosition || distance <= 0.005)
                {
                    // Hides the pickup section as well as the map, so a confirmed pickup cannot be
                    // tapped again.
                    CloseMapPage(); pickupGrid.IsVisible = false;
                }
                else
                {
                    UserDialogs.Instance.Alert(new AlertConfig
                    {
                        Message = "It looks like you've not arrived at your destination",
                        OkText = "OK, thank you",
                        Title = "Not Arrived",
                        OnAction = CloseMapPage
                    });
                }
               

            }
            catch (Exception) { }
            
        }
        void GotoScanner()
        {
            // Runs only after a confirmed pickup: the sender is notified, the map closes and
            // scanning starts, in that order.
            if (itempicked) { destinationReached = true; _viewModel.NotifySender();  CloseMapPage();  _viewModel.ScanDeliveryItem(); return; }
            // Without a picked item the drop-off arrival just closes the map.
            CloseMapPage();
        }
        void ConfirmOrderComplete(object sender, EventArgs e)
        {
            // Completes once a drop-off has been chosen, as ConfirmOrderCompleted expects.
            if(dropOffTapped)
            _viewModel.ConfirmOrderCompleted();

        }
        void CallReceiver(object sender, EventArgs e)
        {
            try {
                // Works only when the tapped control is an SvgCachedImage bound to a TempOrder;
                // other senders are ignored.
                var dropOff = (sender as FFImageLoading.Svg.Forms.SvgCachedImage)?.BindingContext as TempOrder;
                if (dropOff != null)
                {
                    _viewModel.CallReceiver(dropOff.ReceiverPhoneNumber);
                }
            }
            catch (Exception) { }
        }

        void CloseMap(object sender, EventArgs e)
        {
            CloseMapPage();
        }
    }
}
