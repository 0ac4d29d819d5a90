/*
 * Code-behind for an order screen that shows a themed Google map, draws a route from the device's
 * current location to a destination held by the view model, and moves a car pin along it.
 * GotoPickUpLocation fetches the route, builds one polyline and two pins, then starts a one-second
 * timer that feeds each later route point to UpdatePostions. UpdatePostions moves the first pin
 * and trims the polyline's leading point. OpenMapPage and CloseMapPage show and hide the map grid
 * with a slide animation, and the back handler closes an open map before handing navigation to the
 * view model.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using WeldeRio.ViewModel.Base;
using WeldeRio.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : ContentPage
    {
        /// <summary>
        /// Read from BindingContext on every access; it is null if BindingContext holds any other
        /// type.
        /// </summary>
        OrderPageViewModel _viewModel => BindingContext as OrderPageViewModel;

        public OrderPage()
        {
            InitializeComponent();      
            BindingContext= ViewModelLocator.Resolve<OrderPageViewModel>();
        }

        private void ApplyMapTheme()
        {
            var Assembly = typeof(OrderPage).GetTypeInfo().Assembly;
            // The style JSON is an embedded resource of this assembly, looked up by its full
            // manifest name.
            Stream stream = Assembly.GetManifestResourceStream("WeldeRio.MapResources.MapThemeUnsatBrowns.json");
            string themeJson;
            using (var reader = new StreamReader(stream))
                themeJson = reader.ReadToEnd();

            map.MapStyle = MapStyle.FromJson(themeJson);
            
        }

        private async void GotoPickUpLocation()
        {
            ApplyMapTheme();
            var currentLocation = await _viewModel.GetMapTracking();
            double latitude = currentLocation.Latitude;
            double longitude = currentLocation.Longitude;

            // Destination coordinates arrive as strings and are parsed with the invariant culture,
            // so "-22.9" reads as -22.9 on any device locale.
            double latitudedrop = double.Parse(_viewModel.DestPointLat, CultureInfo.InvariantCulture);
            double longitudedrop = double.Parse(_viewModel.DestPointLng, CultureInfo.InvariantCulture);
            // Coordinates go back out as invariant strings for the same reason; the result is the
            // ordered list of route positions.
            var pathcontent = await _viewModel.Direction(latitude.ToString(CultureInfo.InvariantCulture), longitude.ToString(CultureInfo.InvariantCulture), latitudedrop.ToString(CultureInfo.InvariantCulture), longitudedrop.ToString(CultureInfo.InvariantCulture));
            // Clearing first leaves a single polyline, which UpdatePostions reaches through
            // FirstOrDefault.
            map.Polylines.Clear();

            var line = new Polyline();
            line.StrokeColor = Color.DarkGreen;
            line.StrokeWidth = 5;
            foreach (var position in pathcontent)
            {
                line.Positions.Add(position);
            }
            map.Polylines.Add(line);

            // Centres on the route's first point, which throws if the route came back empty.
            map.MoveToRegion(MapSpan.FromCenterAndRadius(
                    new Position(line.Positions[0].Latitude, line.Positions[0].Longitude), Distance.FromMiles(0.5)),true);

            //Location Tracking Pin
            var trackingPin = new Pin
            {
                Type = PinType.Place,              
                Position = new Position(line.Positions.First().Latitude, line.Positions.First().Longitude),
                Label = "Pin",
                Address = "Pin",               
                Tag =string.Empty,
                Rotation = 33.3f,

                Icon = Device.RuntimePlatform == Device.Android ?
                BitmapDescriptorFactory.FromBundle("ixmenextransparentcar.png") :
                BitmapDescriptorFactory.FromView(new Image { Source = "ixmenextransparentcar.png", WidthRequest = 40, HeightRequest = 35 })
            };
            // The tracking pin is added before the destination pin so that map.Pins.FirstOrDefault
            // in UpdatePostions finds it.
            map.Pins.Add(trackingPin);

            //Destination Pin
            var dropPin = new Pin
            {
                Type = PinType.Place,              
                Position = new Position(line.Positions.Last().Latitude, line.Positions.Last().Longitude),
                Label = "Destination",
                Tag = string.Empty,
                Rotation = 33.3f
            };
            map.Pins.Add(dropPin);

            // Starts at 1 because the pin already sits on point 0. Each tick that returns true
            // fires again a second later. For a 4-point route, ticks send points 1, 2 and 3, and
            // the fourth tick returns false and stops the timer.
            var positionIndex = 1;
            Device.StartTimer(TimeSpan.FromSeconds(1), () => {
                if (pathcontent.Count > positionIndex)
                {
                    UpdatePostions(pathcontent[positionIndex]);
                    positionIndex++;
                    return true;
                }
                else
                    return false;
            });
        }

        private void UpdatePostions(Position position)
        {
            // With only one pin and more than one polyline on the map, the update is skipped.
            if (map.Pins.Count == 1 && map.Polylines != null)
            {
                if (map.Polylines?.Count > 1)
                    return;
            }
            var trackingPin = map.Pins.FirstOrDefault();
            if (trackingPin != null)
            {
                trackingPin.Position = new Position(position.Latitude, position.Longitude);
                trackingPin.Icon = Device.RuntimePlatform == Device.Android ?
                BitmapDescriptorFactory.FromBundle("ixmenextransparentcar.png") :
                BitmapDescriptorFactory.FromView(new Image { Source = "ixmenextransparentcar.png", WidthRequest = 25, HeightRequest = 25 });

                map.MoveToRegion(MapSpan.FromCenterAndRadius(trackingPin.Position, Distance.FromMeters(200)),true);
                //Remove the covered poylines
                var path = map.Polylines?.FirstOrDefault()?.Positions?.FirstOrDefault();
                map.Polylines?.FirstOrDefault()?.Positions?.Remove(path.Value);
            }
            else
            {
                // With no pin on the map, the whole route line is emptied.
                map.Polylines?.FirstOrDefault()?.Positions?.Clear();               
            }

        }

        void OpenMap(object sender, EventArgs e)
        {
            OpenMapPage();
            
        }

        private void OpenMapPage()
        {
            ApplyMapTheme();
            MapGrid.IsVisible = true;
            Action<double> action = new Action<double>((input) => MapView.TranslationY = input);
            // Animates TranslationY from 800 to 0 over 800 ms at 16 ms frames, sliding the map up
            // into view.
            MapView.Animate("anim", action, 800, 0, 16, 800, Easing.CubicInOut);
        }

        private void CloseMapPage()
        {
            Action<double> action = (input) => MapView.TranslationY = input;
            // Uses the same 800-to-0 values as OpenMapPage, and the grid is hidden right after the
            // animation starts without waiting for it.
            MapView.Animate("anim",action,800, 0, 16, 800, Easing.CubicInOut);
            MapGrid.IsVisible = false;
            
        }

        void GoBackEvent(object sender, System.EventArgs e)
        {
            // Back first closes an open map; only when the map is hidden does it navigate through
            // the view model.
            if (MapGrid.IsVisible)
            {
                CloseMapPage();
            }
            else
                _viewModel.GobackClicked();
        }
    }
}
