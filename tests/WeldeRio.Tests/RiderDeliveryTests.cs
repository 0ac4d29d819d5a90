/*
 * Runs the rider's delivery flow through AppDriver under a German culture, where the current
 * culture writes decimals with a comma. Helpers seed a rider (sign-in account, uploaded photo,
 * record and realtime record) and a two-drop-off order in the realtime store. They raise the order
 * offer as a push notification and walk through accepting, picking up and choosing a drop-off.
 * Each test then reads the effects from outside the UI: realtime rider and order records, the
 * earnings record, FCM sends filtered by device token, dialled numbers, opened maps and shown
 * dialogs. LogInRider resets static app and dialog state, because it outlives each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Acr.UserDialogs;
using Firebase.Database;
using Firebase.Database.Query;
using IxmeNex.Repository.AWS;
using IxmeNex.Repository.FirebaseRealTime;
using IxteNex.RealtimeDataModel;
using IxteNex.Users;
using Plugin.FirebasePushNotification;
using WeldeRio.Host;
using WeldeRio.Models;
using WeldeRio.ViewModel;
using WeldeRio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static WeldeRio.Tests.AppDriver;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace WeldeRio.Tests
{
    /// <summary>
    /// A rider logs in, goes online, takes an order offered by push, delivers it, confirms it by
    /// its QR code and finds it in the trips history (J10-J14), on a phone whose language writes
    /// decimals with a comma.
    /// </summary>
    public class RiderDeliveryTests : IDisposable
    {
        /// <summary>
        /// One configuration is shared by the earnings and rider repositories the helpers create.
        /// </summary>
        static readonly AWSConfiguration Aws = new AWSConfiguration();

        /// <summary>
        /// The culture in effect when the test instance is built is saved, so Dispose can restore
        /// it.
        /// </summary>
        readonly CultureInfo _culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Setting the default thread culture as well means threads started later by the app also
        /// format with commas, not only the test thread.
        /// </summary>
        public RiderDeliveryTests() => CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _culture;
            // Null removes the default again, so threads started afterwards use the system
            // culture.
            CultureInfo.DefaultThreadCurrentCulture = null;
        }

        // Where the device stand-in puts the rider: Allen Avenue, Ikeja in the places the
        // geocoding stand-in knows.
        static readonly Location Ikeja = new Location(6.6011, 3.3522);

        /// <summary>
        /// First throws when no element of the type matches, so a missing button fails at the
        /// lookup.
        /// </summary>
        static T One<T>(Func<T, bool> which) where T : Element
            => Descendants<T>(Top).First(which);

        /// <summary>
        /// The data of each push the app sent to the device token.
        /// </summary>
        static List<JsonElement> PushesTo(string token)
            => Requests("FCM_BASE_URL", "/messages:send")
                .Select(r => JsonDocument.Parse(r.GetProperty("body").GetString()).RootElement.GetProperty("message"))
                .Where(m => m.TryGetProperty("token", out var t) && t.GetString() == token)
                .Select(m => m.GetProperty("data"))
                .ToList();

        /// <summary>
        /// The null token is passed straight to the repository, as every realtime call in these
        /// tests does.
        /// </summary>
        static RiderRealtimeData RealtimeRider(string id)
            => new RiderRealtimeRepository().GetAsync(new RiderRealtimeData { Id = id }, null).Result;

        /// <summary>
        /// The amounts in the earnings record with the id, or null while there is none.
        /// </summary>
        static string[] Earned(string id)
        {
            // Until the owner's earnings record exists, FindByID faults; .Result wraps that fault
            // in an AggregateException, which is turned into null so that Until can keep polling.
            try
            {
                return new EarningsRepository(Aws).FindByID(id).Result.EarningDetailsList.Select(e => e.Earning).ToArray();
            }
            catch (AggregateException)
            {
                return null;
            }
        }

        /// <summary>
        /// The order is looked up by the fields the given object carries, and the test reads the
        /// stored copy of it.
        /// </summary>
        static TemporaryOrder StoredOrder(TemporaryOrder order)
            => new OrderRealtimeRepository().GetAsync(order, null).Result;

        /// <summary>
        /// A rider registered by an owner (sign-in account, record, realtime record) logs in by
        /// email and lands on Start.
        /// </summary>
        static Rider LogInRider()
        {
            // These statics survive from earlier tests, so they are cleared before each login to
            // start with no order, no order list, no region and no preset confirm answer.
            App.OrderNum = null;
            App.TempOrderList = null;
            App.AdministrativeLevel1 = null;
            UserDialogs.ConfirmAnswer = null;
            // The rider starts at 6.6011, 3.3522; the online test expects exactly these values in
            // the realtime record.
            Geolocation.Location = Ikeja;
            var email = Guid.NewGuid() + "@rider.test";
            var id = Platform.Auth.SignUpEmailAsync(email, "Rider1234").Result;
            var rider = new Rider
            {
                Id = id, FirstName = "Tunde", LastName = "Bello", FullName = "Tunde Bello", EmailAddress = email,
                PhoneNumber = "08031234567", UserType = UserTypes.Riders, Owner = "Swift Ltd", OwnerId = Guid.NewGuid().ToString(),
                TransportType = "MotorCycle", TransportRegisterationNumber = "LAG-123-XY", TransportColor = "Red",
                ProfilePhoto = "swift ltd/documents/tunde.jpg", CreationDateTime = DateTimeOffset.UtcNow
            };
            // The photo is uploaded first, and the record's ProfilePhoto carries a key under the
            // owner's documents folder.
            new RiderRepository(Aws).UploadDocuments(rider, new[] { TempFile("tunde.jpg", "tunde's photo") }).Wait();
            new RiderRepository(Aws).CreateAsync(rider).Wait();
            // The realtime record starts with only Id and transport type; going online later fills
            // in location, region and device token.
            new RiderRealtimeRepository().CreateAsync(new RiderRealtimeData { Id = id, TransportType = rider.TransportType }, null).Wait();

            LogIn(email, "Rider1234");
            UntilOn<Start>();
            return rider;
        }

        /// <summary>
        /// Two drop-offs of one order, placed in the realtime store as the customer app places
        /// them.
        /// </summary>
        static List<TemporaryOrder> PlaceOrder()
        {
            // Ten hex characters give a short order number that both drop-offs share, and it also
            // prefixes their barcodes and the sender's token.
            var number = Guid.NewGuid().ToString("N").Substring(0, 10);
            var orders = new List<TemporaryOrder>();
            // Drop-off 1 gets charge 1000 and barcode number-1; drop-off 2 gets charge 2000,
            // barcode number-2 and receiver coordinates 6.5095, 3.3711.
            for (var i = 1; i <= 2; i++)
            {
                orders.Add(new TemporaryOrder
                {
                    Id = Guid.NewGuid().ToString(), OrderNumber = number, SenderId = "customer-" + number, SenderName = "Ada Obi",
                    SenderContactNumber = "08011111111", SenderLatitude = "6.6018", SenderLongitude = "3.3515", SenderStreet = "Allen Avenue",
                    DeviceToken = "sender-" + number, ServicesCharge = (1000 * i).ToString(), CreationDateTime = "2024-05-0" + i,
                    ReceiverName = "Receiver " + i, ReceiverPhoneNumber = "0802222222" + i, ReceiverStreet = i == 1 ? "Admiralty Way" : "Herbert Macaulay Way",
                    ReceiverLatitude = i == 1 ? "6.4474" : "6.5095", ReceiverLongitude = i == 1 ? "3.4723" : "3.3711",
                    BarcodeId = number + "-" + i, OrderStatus = "Pending", CustomerType = "Individual"
                });
            }

            foreach (var order in orders)
            {
                new OrderRealtimeRepository().CreateAsync(order, null).Wait();
            }

            return orders;
        }

        /// <summary>
        /// What the customer app's push carries to the rider's device.
        /// </summary>
        static void PushOffer(TemporaryOrder order)
            => CrossFirebasePushNotification.Current.RaiseNotificationReceived(new Dictionary<string, object>
            {
                { "order_number", order.OrderNumber }, { "sender_street", order.SenderStreet }, { "sender_name", order.SenderName },
                { "service_charge", "3000" }, { "duration", "25 mins" }, { "distance", "12 km" },
                { "device_token", order.DeviceToken }, { "order_count", "2" }, { "Response", "Order" }
            });

        static Start Offer(TemporaryOrder order)
        {
            // The current page is saved so the wait below requires a newly pushed Start page, not
            // the one already showing.
            var before = Top;
            PushOffer(order);
            // The offer counts as shown only when the new Start page's order grid is visible.
            Until(() => Top is Start start && start != before && start.FindByName<Grid>("findingOrderGrid").IsVisible, "the order offer");
            return (Start)Top;
        }

        /// <summary>
        /// Logs in, takes the pushed order and opens the pick-up route, as far as ScheduledDelivery.
        /// </summary>
        static (Rider rider, List<TemporaryOrder> orders) AcceptedOrder()
        {
            // Only orders[0] is pushed, but both drop-offs share its order number.
            var rider = LogInRider();
            var orders = PlaceOrder();
            Offer(orders[0]);
            Tap("acceptButton");
            UntilOn<ScheduledDelivery>();
            // Two grids in the collection show that both drop-offs of the order were loaded.
            Until(() => Find<StackLayout>("collection").Children.OfType<Grid>().Count() == 2, "the drop-offs listed");
            return (rider, orders);
        }

        /// <summary>
        /// The drop-off rows are taken by index in the collection and cast to Grid.
        /// </summary>
        static Grid DropOff(int index) => (Grid)Find<StackLayout>("collection").Children[index];

        /// <summary>
        /// Opens the route to the sender and, there, confirms the item picked up.
        /// </summary>
        static void PickUp()
        {
            // Confirm dialogs are answered yes from here on, so arrival at the pick-up is accepted
            // without a tap.
            UserDialogs.ConfirmAnswer = true;
            // Moving the device to the sender's coordinates places the rider at the pick-up point
            // before the route opens.
            Geolocation.Location = new Location(6.6018, 3.3515);
            Tap(One<Button>(b => b.Text == "Go to pick-up location"));
            // A single polyline on the map means the pick-up route has been drawn.
            Until(() => Find<Map>("map").Polylines.Count == 1, "the pick-up route");
            Tap("Buttn");
            // The pick-up grid hides once arrival at the pick-up is confirmed.
            Until(() => !Find<Grid>("pickupGrid").IsVisible, "arriving at the pick-up");
        }

        /// <summary>
        /// Taps the status of the drop-off, which starts it.
        /// </summary>
        static void SelectDropOff(int index) => Tap(DropOff(index).Children.OfType<Grid>().Last());

        [Fact]
        public void RiderGoesOnlineWithPlaceAndUsesEveryMenuEntry()
        {
            var rider = LogInRider();
            var start = (Start)Top;

            // Toggling the switch is what takes the rider online; the status and the realtime
            // writes follow from it.
            start.FindByName<Switch>("switchX").IsToggled = true;

            Assert.Equal("Online", ((StartViewmodel)start.BindingContext).Status);
            // Latitude is stored as a string; polling for the exact value also shows it was
            // written with a dot under de-DE.
            Until(() => RealtimeRider(rider.Id).Latitude == "6.6011", "the location in the realtime record");
            var realtime = RealtimeRider(rider.Id);
            // The region name comes from geocoding the device location, and OnAJob stays false
            // while no order is taken.
            Assert.Equal(("3.3522", "Ikeja", false), (realtime.Longitude, realtime.AdministrativeLevel1, realtime.OnAJob));
            Assert.NotEmpty(CrossFirebasePushNotification.Current.Token);
            // The realtime record carries the current push token, which is how the rider can be
            // reached by push.
            Assert.Equal(CrossFirebasePushNotification.Current.Token, realtime.DeviceToken);
            // Login stores the user type, email and owner's business name in Preferences.
            Assert.Equal(("Riders", rider.EmailAddress, "Swift Ltd"),
                (Preferences.Get("UserType", null), Preferences.Get("UserEmail", null), Preferences.Get("BusinessRegName", null)));

            // Each entry pairs a menu button's text with the page type it must open.
            var entries = new (string text, Type page)[]
            {
                ("Profile", typeof(RiderProfilePage)), ("Scheduled Deliveries", typeof(ScheduledDelivery)), ("Scan QR Code", typeof(ScanQrCode)),
                ("Trips History", typeof(ScheduledTripsHistory)), ("Wallet", typeof(Wallets)),
                ("Transport Registration", typeof(TransportRegistration)), ("Settings", typeof(GeneralSettingsPage))
            };
            foreach (var (text, page) in entries)
            {
                Tap("menu");
                Tap(One<Button>(b => b.Text == text));
                // IsInstanceOfType also accepts subclasses of the expected page.
                Until(() => page.IsInstanceOfType(Top), "waiting for " + page.Name);
                if (Top is ScheduledDelivery)
                {
                    // No order yet: the outside map has no destination to open.
                    Tap(Descendants<Grid>(Top).Single(g => g.Children.OfType<Image>().Any(i => i.Source is FileImageSource f && f.File == "map.png")));
                }
                // The pop is not awaited and runs without animation; UntilOn then waits for Start
                // to be back on top.
                _ = Top.Navigation.PopAsync(false);
                UntilOn<Start>();
            }

            Tap("menu");
            Tap(One<Button>(b => b.Text == "Help/Support"));
            // Help/Support dials the support number rather than opening a page, so the last
            // dialled number is checked instead.
            Assert.Equal("+2348000000000", PhoneDialer.Dialed.Last());

            Tap(One<Button>(b => b.Text == "Logout"));
            // Logout returns the app to the login page.
            UntilOn<LoginPage>();
        }

        [Fact]
        public void PushedOrderIsOfferedRejectedThenAcceptedIntoDelivery()
        {
            var rider = LogInRider();
            var orders = PlaceOrder();
            // Pushes back to the customer are addressed to the sender's device token, so filtering
            // by it isolates this order's replies.
            var sender = orders[0].DeviceToken;

            var offer = Offer(orders[0]);
            // The offer view's label texts must include the order number, the sender's name and
            // the drop-off count pushed as order_count.
            var shown = offer.FindByName<StackLayout>("findingOrderView").Children.OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("Order: " + orders[0].OrderNumber, shown);
            Assert.Contains("Ada Obi", shown);
            Assert.Contains("Drop-offs: 2", shown);

            Tap("rejectButton");
            // Rejecting sends exactly one push to the sender, and the rider stays on Start.
            Until(() => PushesTo(sender).Count == 1, "the reject push");
            Assert.Equal("Reject", PushesTo(sender)[0].GetProperty("Response").GetString());
            Assert.IsType<Start>(Top);

            // The same order is offered again after the reject.
            Offer(orders[0]);
            // The offer's own location lookup may land after Accept and write the rider off the
            // job again, so every write to the rider is watched.
            var onAJob = false;
            // The |= keeps onAJob true once any write has set it, even if a later write clears the
            // flag.
            using var riderWrites = new FirebaseClient("https://rider-tracking-rtdb.example/").Child("RealtimeRiders")
                .AsObservable<RiderRealtimeData>().Subscribe(e => onAJob |= e.Object?.Id == rider.Id && e.Object.OnAJob);
            Tap("acceptButton");

            UntilOn<ScheduledDelivery>();
            // Index 1 is the accept, because the reject push came first.
            var accept = PushesTo(sender)[1];
            // The rider's coordinates are sent as "6.6011" and "3.3522" with dots, even though the
            // current culture is de-DE.
            Assert.Equal(("Accept", rider.Id, "Tunde Bello", rider.ProfilePhoto, "6.6011", "3.3522"),
                (accept.GetProperty("Response").GetString(), accept.GetProperty("RiderId").GetString(), accept.GetProperty("RiderName").GetString(),
                 accept.GetProperty("RiderPicture").GetString(), accept.GetProperty("RiderLocationLat").GetString(), accept.GetProperty("RiderLocationLng").GetString()));
            // Although only one order was pushed, TempOrderList holds both drop-offs, found
            // through their shared order number.
            Assert.Equal(orders.Select(o => o.Id).OrderBy(i => i), App.TempOrderList.Select(o => o.Id).OrderBy(i => i));
            Until(() => onAJob, "the rider on a job");
        }

        [Fact]
        public void DeliveryStartsTheChosenDropOffCallsNotifiesAndScansAndCompletionAddsEarnings()
        {
            var (rider, orders) = AcceptedOrder();
            PickUp();

            // Index 1 selects the second drop-off, so the check below shows that the chosen one
            // starts, not the first in the list.
            SelectDropOff(1);
            Until(() => StoredOrder(orders[1]).OrderStatus == "Started", "the second drop-off started");
            // The drop-off that was not chosen must stay Pending, and the started one keeps its
            // receiver data.
            Assert.Equal("Pending", StoredOrder(orders[0]).OrderStatus);
            Assert.Equal("Receiver 2", StoredOrder(orders[1]).ReceiverName);
            // The ?. handles the moment when no route is drawn yet; the route must end at the
            // second receiver's latitude.
            Until(() => Find<Map>("map").Polylines.SingleOrDefault()?.Positions.LastOrDefault().Latitude == 6.5095, "the route to the drop-off");

            // The call icon in the row dials the receiver; 08022222222 is expected as
            // +2348022222222.
            Tap(Descendants<FFImageLoading.Svg.Forms.SvgCachedImage>(DropOff(1)).Single());
            Assert.Equal("+2348022222222", PhoneDialer.Dialed.Last());

            Tap("Buttn");
            UntilOn<ScanQrCode>();
            // Both drop-offs share one sender token, so ItemPicked reaches the same device that
            // got the accept.
            Assert.Equal("ItemPicked", PushesTo(orders[0].DeviceToken).Last().GetProperty("Response").GetString());
            // The scan page receives the barcode of the drop-off chosen earlier.
            Assert.Equal(orders[1].BarcodeId, ((ScanQrCodeViewModel)Top.BindingContext).BarcodeId);

            // Delivered and confirmed, the order is completed: the owner earns from it.
            GoogleVisionBarCodeScanner.CameraView.Detect(orders[1].BarcodeId);
            UntilOn<ScheduledDelivery>();
            Tap("CompleteBttn");
            // The earnings record is keyed by the owner's id and is polled until it exists.
            Until(() => Earned(rider.OwnerId) != null, "the earnings record");
            // The owner earns both drop-offs' charges.
            Assert.Equal(new[] { "3000" }, Earned(rider.OwnerId));
        }

        [Fact]
        public void TypedWrongCodeIsToldAndTheScannedCodeCompletesThatOrder()
        {
            var (_, orders) = AcceptedOrder();
            PickUp();
            SelectDropOff(1);
            Until(() => StoredOrder(orders[1]).OrderStatus == "Started", "the second drop-off started");
            Tap("Buttn");
            UntilOn<ScanQrCode>();
            // Earlier dialogs are cleared so that Single below sees only the alert for the typed
            // code.
            UserDialogs.Shown.Clear();

            // Typing opened, left by back and opened again shows the entry again.
            One<ImageButton>(b => ((FileImageSource)b.Source).File == "keyboard.png").SendClicked();
            Tap("goback");
            // Back hides the input grid while the scan page stays on top, and the second keyboard
            // tap shows it again.
            Assert.False(Find<Grid>("InputGrid").IsVisible);
            One<ImageButton>(b => ((FileImageSource)b.Source).File == "keyboard.png").SendClicked();
            Assert.True(Find<Grid>("InputGrid").IsVisible);
            // The other drop-off's barcode is a valid code, but not the one for this delivery.
            Find<Entry>("entry").Text = orders[0].BarcodeId;
            One<ImageButton>(b => ((FileImageSource)b.Source).File == "correct.png").SendClicked();

            // Exactly one alert is shown for the wrong code, and the page does not move.
            Assert.Equal("Wrong Data", UserDialogs.Shown.OfType<AlertConfig>().Single().Title);
            Assert.IsType<ScanQrCode>(Top);

            GoogleVisionBarCodeScanner.CameraView.Detect(orders[1].BarcodeId);

            UntilOn<ScheduledDelivery>();
            // The scanned code completes only the second drop-off; its receiver data stays and the
            // first stays Pending.
            Until(() => StoredOrder(orders[1]).OrderStatus == "Completed", "the order completed");
            Assert.Equal("Receiver 2", StoredOrder(orders[1]).ReceiverName);
            Assert.Equal("Pending", StoredOrder(orders[0]).OrderStatus);
            // The last push to the sender reports Completed.
            Assert.Equal("Completed", PushesTo(orders[0].DeviceToken).Last().GetProperty("Response").GetString());
        }

        [Fact]
        public void TripsHistoryListsTheAcceptedOrdersDropOffsAndOpensTheMapForOne()
        {
            AcceptedOrder();
            // CanOpen decides whether the maps app's URI can be launched; Opened is cleared so
            // only this test's launches count.
            Launcher.CanOpen = true;
            Launcher.Opened.Clear();
            Tap("goback");
            UntilOn<Start>();
            Tap("menu");
            Tap(One<Button>(b => b.Text == "Trips History"));
            UntilOn<ScheduledTripsHistory>();

            var rows = Find<StackLayout>("collection");
            Until(() => rows.Children.Count == 2, "both drop-offs listed");
            // The row is found as the tappable label whose formatted text contains the second
            // receiver's street.
            var herbert = Descendants<Label>(rows).First(l => l.GestureRecognizers.Count > 0 && l.FormattedText?.ToString().Contains("Herbert Macaulay Way") == true);
            Tap(herbert);

            // The launched URI carries that drop-off's latitude, longitude and street.
            Until(() => Launcher.Opened.Contains("comgooglemaps://?q=6.5095,3.3711(Herbert Macaulay Way)"), "the map opened on that drop-off");
            // Without that maps app, the phone's own opens at the drop-off.
            Launcher.CanOpen = false;
            // The count is taken first, so the wait below needs a new map opening.
            var opened = Xamarin.Essentials.Map.Opened.Count;
            Tap(herbert);
            Until(() => Xamarin.Essentials.Map.Opened.Count > opened, "the map opened");
            // The phone's map opens at the second receiver's coordinates.
            Assert.Equal((6.5095, 3.3711), (Xamarin.Essentials.Map.Opened.Last().Location.Latitude, Xamarin.Essentials.Map.Opened.Last().Location.Longitude));
            // CanOpen is restored for the remaining steps.
            Launcher.CanOpen = true;

            // The sender cancels: the delivery screen, opened again, tells so and lists nothing.
            _ = Top.Navigation.PopAsync(false);
            UntilOn<Start>();
            // The cancel push carries only a Response field.
            CrossFirebasePushNotification.Current.RaiseNotificationReceived(new Dictionary<string, object> { { "Response", "Cancelled" } });
            // The count is taken first, so only alerts shown after this point are searched.
            var shown = Platform.Shown.Count;
            Tap("menu");
            Tap(One<Button>(b => b.Text == "Scheduled Deliveries"));
            UntilOn<ScheduledDelivery>();
            Until(() => Platform.Shown.Skip(shown).OfType<Xamarin.Forms.Internals.AlertArguments>().Any(a => a.Message == "The order has been cancelled"), "the cancellation told");
            // The empty list shows a single placeholder label.
            Assert.Equal("No Data Available Yet", Descendants<Label>(Find<StackLayout>("collection")).Single().Text);
            // The message is static, so it is cleared to keep the cancellation from reaching later
            // tests.
            App.PushNotificationMessage = null;
        }
    }
}
