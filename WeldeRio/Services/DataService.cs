/*
 * Supplies the fixed choice lists that the app's pickers and selection screens bind to: fuel
 * types, vehicle brands for each vehicle class, vehicle colours, transport types with cargo notes,
 * business registration types, countries with their states or regions, and banks with numeric
 * codes. Every list is an ObservableCollection built inside an expression-bodied member, so each
 * call creates a new collection holding new item objects. Callers can change flags, colours or
 * order on what they get without affecting any other caller. Only the order-id method reads state
 * outside this class (App.TempOrderList); the rest use literals, private description strings and
 * public static colours declared here. No method has to be called before another.
 */
using IxteNex.RealtimeDataModel;
using WeldeRio.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace WeldeRio.Services
{
    /// <summary>
    /// Static and never instantiated. Its static fields are set by type initialization before any
    /// method here reads them, so the description strings and colours are always in place when the
    /// list methods use them.
    /// </summary>
    public static class DataService
    {
        /// <summary>
        /// Projects each entry of App.TempOrderList into a new SelectedDeliveryLocations and sets
        /// only its Id; no other property is assigned here. The collection constructor enumerates
        /// the query once, so the result is a snapshot. Orders added to or removed from
        /// App.TempOrderList later do not show up in it, and a new call is needed to pick them up.
        /// Source order is kept: orders with ids 7 and 9 give two items, Id 7 then Id 9.
        /// </summary>
        public static ObservableCollection<SelectedDeliveryLocations> GetSelectedBarcodeId() =>
            new ObservableCollection<SelectedDeliveryLocations>(from order in App.TempOrderList
                                                                select new SelectedDeliveryLocations
                                                                {
                                                                    Id = order.Id
                                                                });

        /// <summary>
        /// Two fuel choices, each carrying only a Title. Every call returns new objects, so an item
        /// from one call is never reference-equal to the matching item from another. Code that
        /// checks a saved selection against a fresh list must compare Title text.
        /// </summary>
        public static ObservableCollection<FuelType> GetFuelTypes() =>
            new ObservableCollection<FuelType>
            {
                new FuelType{ Title = "Petrol" },
                new FuelType{ Title = "Diesel" }
            };

        /// <summary>
        /// Lorry and truck brands in display order. A few common makes come first, followed by a
        /// run from Ashok Leyland onward. Each Title appears exactly as written in whatever view
        /// binds to it.
        /// </summary>
        public static ObservableCollection<VehicleBrands> GetLorryAndTruckModels() =>
                new ObservableCollection<VehicleBrands>()
                {
                    new VehicleBrands{Title = "Mercedes-Benz"},
                    new VehicleBrands{Title= "Toyota"},
                    new VehicleBrands{Title= "Man"},
                    new VehicleBrands{Title= "Mack"},
                    new VehicleBrands{Title= "Ashok Leyland"},
                    new VehicleBrands{Title= "BAW"},
                    new VehicleBrands{Title= "C &amp; C"},
                    new VehicleBrands{Title= "CNHTC Howo"},
                    new VehicleBrands{Title= "Changan"},
                    new VehicleBrands{Title= "Chevrolet"},
                    new VehicleBrands{Title= "Daihatsu"},
                    new VehicleBrands{Title= "Dodge"},
                    new VehicleBrands{Title= "DongFeng"},
                    new VehicleBrands{Title= "ERF"},
                    new VehicleBrands{Title= "Eicher"},
                    new VehicleBrands{Title= "Faw"},
                    new VehicleBrands{Title= "Fiat"},
                    new VehicleBrands{Title= "Ford"},
                    new VehicleBrands{Title= "Foton"},
                    new VehicleBrands{Title= "Freightliner"},
                    new VehicleBrands{Title= "GMC"},
                    new VehicleBrands{Title= "Honda"},
                    new VehicleBrands{Title= "Hyundai"},
                    new VehicleBrands{Title= "International"},
                    new VehicleBrands{Title= "Isuzu"},
                    new VehicleBrands{Title= "Iveco"},
                    new VehicleBrands{Title= "Jac"}
                };

        /// <summary>
        /// Bus and minibus brands. Several makes also appear in the other brand lists, but as
        /// separate objects, so the same brand must be matched across lists by Title. This list's
        /// catch-all entry is "Others", while the car and bike lists use "Other". Code that tests
        /// for the catch-all by exact text has to know which list the title came from.
        /// </summary>
        public static ObservableCollection<VehicleBrands> GetBusesAndMicroBuses() =>
            new ObservableCollection<VehicleBrands>
            {
                new VehicleBrands{Title = "Honda" },
                new VehicleBrands{Title = "Toyota" },
                new VehicleBrands{Title = "Blue Bird" },
                new VehicleBrands{Title = "Ashok Leyland" },
                new VehicleBrands{Title = "Mercedes-Benz" },
                new VehicleBrands{Title = "Ford" },
                new VehicleBrands{Title = "Volkswagen" },
                new VehicleBrands{Title = "Suzuki" },
                new VehicleBrands{Title = "Chevrolet" },
                new VehicleBrands{Title = "Citreon" },
                new VehicleBrands{Title = "Daewoo" },
                new VehicleBrands{Title = "Dodge" },
                new VehicleBrands{Title = "Fiat" },
                new VehicleBrands{Title = "Foton" },
                new VehicleBrands{Title = "Freightliner" },
                new VehicleBrands{Title = "GMC" },
                new VehicleBrands{Title = "Higer" },
                new VehicleBrands{Title = "Hyundai" },
                new VehicleBrands{Title = "IVM" },
                new VehicleBrands{Title = "Isuzu" },
                new VehicleBrands{Title = "Iveco" },
                new VehicleBrands{Title = "Jin Bei" },
                new VehicleBrands{Title = "Jincheng" },
                new VehicleBrands{Title = "Joylong" },
                new VehicleBrands{Title = "Kia" },
                new VehicleBrands{Title = "Mitsubishi" },
                new VehicleBrands{Title = "Nissan" },
                new VehicleBrands{Title = "Renault" },
                new VehicleBrands{Title = "Others" }

            };

        /// <summary>
        /// Car and van brands, a short list that ends with the catch-all "Other" entry.
        /// </summary>
        public static ObservableCollection<VehicleBrands> GetCarAndVanModels() =>
           new ObservableCollection<VehicleBrands>
           {
               new VehicleBrands{Title = "Honda" },
               new VehicleBrands{Title= "Toyota" },
               new VehicleBrands{Title= "Lexus" },
               new VehicleBrands{Title= "Elantra" },
               new VehicleBrands{Title = "Acura" },
               new VehicleBrands{Title = "Hyundai" },
               new VehicleBrands{Title= "Other" },
           };

        /// <summary>
        /// Motorcycle brands, also ending with "Other". Honda is first here as in the car and bus
        /// lists, but it is a distinct instance from those.
        /// </summary>
        public static ObservableCollection<VehicleBrands> GetBikeModels() =>
            new ObservableCollection<VehicleBrands>()
            {
                new VehicleBrands{Title = "Honda" },
                  new VehicleBrands{Title= "Bajaj" },
                  new VehicleBrands{Title= "Qlink" },
                  new VehicleBrands{Title= "Sinoki Supra" },
                  new VehicleBrands{Title= "Jincheng" },
                  new VehicleBrands{Title= "Yamaha" },
                      new VehicleBrands{Title= "Apsonic" },
                      new VehicleBrands{Title= "Autodex" },
                      new VehicleBrands{Title= "Sonlink" },
                      new VehicleBrands{Title= "TVS" },
                    new VehicleBrands{Title= "Other" },
            };

        /// <summary>
        /// Each option pairs a Xamarin.Forms Color, for a swatch, with a Title, for text. Most
        /// entries use named Color members, while Pearl takes its colour from a hex string. Color
        /// is a struct, so each item holds its own copy and changing one item's VehicleColor leaves
        /// the others untouched. Code that stores or sends the chosen colour should use Title,
        /// which is the readable value.
        /// </summary>
        public static ObservableCollection<SelectedTransportColor> GetTransportColors() =>
            new ObservableCollection<SelectedTransportColor>()
            {
              new SelectedTransportColor {VehicleColor = Color.Black, Title = "Black" },
              new SelectedTransportColor {VehicleColor = Color.Silver, Title = "Silver" },
              new SelectedTransportColor {VehicleColor = Color.Gray, Title = "Gray" },
              new SelectedTransportColor {VehicleColor = Color.White, Title = "White" },
              new SelectedTransportColor {VehicleColor = Color.Blue, Title = "Blue" },
              new SelectedTransportColor {VehicleColor = Color.Beige, Title = "Beige" },
              new SelectedTransportColor {VehicleColor = Color.Brown, Title = "Brown" },
              new SelectedTransportColor {VehicleColor = Color.DarkRed, Title = "Dark Red" },
              new SelectedTransportColor {VehicleColor = Color.Gold, Title = "Gold" },
              new SelectedTransportColor {VehicleColor = Color.Green, Title = "Green" },
              new SelectedTransportColor {VehicleColor = Color.Orange, Title = "Orange" },
              new SelectedTransportColor {VehicleColor = Color.FromHex("#eae0c8"), Title = "Pearl" },
              new SelectedTransportColor {VehicleColor = Color.FromHex("#eae0c8"), Title = "Pearl" },
              new SelectedTransportColor {VehicleColor = Color.Pink, Title = "Pink" },
              new SelectedTransportColor {VehicleColor = Color.Purple, Title = "Purple" },
              new SelectedTransportColor {VehicleColor = Color.Red, Title = "Red" },
              new SelectedTransportColor {VehicleColor = Color.Yellow, Title = "Yellow" },
              new SelectedTransportColor {VehicleColor = Color.FromHex(""), Title = "Others" },
            };

        /// <summary>
        /// Cargo text for the transport cards. Each vehicle class has a line of typical goods and a
        /// measurement line with three dimensions in meters and a weight limit. These fields are
        /// private, non-readonly statics that GetTransportType reads every time it builds its list.
        /// Reassigning one inside this class changes only cards built afterwards, because a built
        /// card already holds the old string.
        /// </summary>
        private static string bikeDescription = "perfect for groceries,food,small parcels(starting at 0-2kg)";
        /// <summary>
        /// The weight limit exists only inside this text, for example "Up to 10 kg" for the
        /// motorcycle. No numeric field carries it, so nothing in this class can check a parcel
        /// weight against it.
        /// </summary>
        private static string bikeDescriptionMeasurement = "0.3 x 0.3 x 0.3 Meter . Up to 10 kg";

        private static string kekeDescription = "perfect for groceries, food, parcels, fragile goods";
        private static string kekeDescriptionMeasurement = "0.4 x 0.4 x 0.4 Meter . Up to 30 kg";

        /// <summary>
        /// Read by the Car card in GetTransportType. The card's Title and these field names match
        /// here, but they do not match for every card further down.
        /// </summary>
        private static string carDescription = "perfect for washing, cakes, food, flowers, parcels, fragile goods";
        private static string carDescriptionMeasurement = "0.5 x 0.5 x 0.5 Meter . Up to 40 kg";

        private static string pickupDescription = "perfect for washing machine, bicycle, 1-seater sofa";
        private static string pickupDescriptionMeasurement = "1.2 x 0.9 x 0.9 Meter . Up to 250 kg";

        /// <summary>
        /// Read by the card titled "Bus" in GetTransportType, since no field here is named for
        /// buses. The two fields named for buses below are read by the 1-Tonne and 3-Tonne lorry
        /// cards instead.
        /// </summary>
        private static string vanDescription = "perfect for small to medium fridge washing machine, bicycle, 1-seater sofa";
        private static string vanDescriptionMeasurement = "1.7 x 1 x 1.2 Meter . Up to 500 kg";

        /// <summary>
        /// Feeds the "1-Tonne-Lorry" card. The limit steps up from 500 kg on the previous pair to
        /// 1000 kg here, matching the tonne figure in that card's title.
        /// </summary>
        private static string oneTonneBusDescription = "perfect for queen size bed,medium to big sized fridge, washing machine, bicycle, 3-seater sofa, wardrobe";
        private static string oneTonneBusDescriptionMeasurement = "2.9 x 1.5 x 1.5 Meter . Up to 1000 kg";

        /// <summary>
        /// Feeds the "3-Tonne-Lorry" card, the largest option at 3000 kg and 4.2 x 2 x 2.1 meters.
        /// </summary>
        private static string threeTonneBusDescription = "perfect for king size bed,small to medium fridge washing machine, bicycle, 3-seater sofa, wardrobe";
        private static string threeTonneBusDescriptionMeasurement = "4.2 x 2 x 2.1 Meter . Up to 3000 kg";
        /// <summary>
        /// Builds the six transport cards in order of capacity, from the 10 kg motorcycle to the
        /// 3000 kg lorry. All start with Selected false and share one background hex, the same
        /// value as Unselectedbordercolor, so no class is preselected. Only MotorCycle starts with
        /// IsExpanded true, so the first card opens with its details shown and the rest collapsed.
        /// The ?? "" fallbacks give empty text rather than null if a description field is ever
        /// null. Both lorry cards use the same icon file, so they differ only by Title and text.
        /// Code matching a card must use these exact titles, such as "PickUp".
        /// </summary>
        public static ObservableCollection<SelectedTransportType> GetTransportType() =>
            new ObservableCollection<SelectedTransportType>
            {
                new SelectedTransportType{Icon = "ixmenextransparentkek.png",BackgroundColor = Xamarin.Forms.Color.FromHex("#A6A6A6"), Selected = false,
                    Title = "MotorCycle",Description = bikeDescription ??"",MeasurementDescription = bikeDescriptionMeasurement ?? "",IsExpanded = true },
                new SelectedTransportType{Icon = "ixmenextransparentcar.png",BackgroundColor = Xamarin.Forms.Color.FromHex("#A6A6A6"), Selected = false,
                    Title = "Car",Description = carDescription ??"",MeasurementDescription = carDescriptionMeasurement ?? "",IsExpanded = false },
                new SelectedTransportType{Icon = "ixmenexpickup.png",BackgroundColor = Xamarin.Forms.Color.FromHex("#A6A6A6"), Selected = false,
                    Title = "PickUp",Description = pickupDescription ??"",MeasurementDescription = pickupDescriptionMeasurement ?? "",IsExpanded = false },
                new SelectedTransportType{Icon = "ixmenextransparentvan.png",BackgroundColor = Xamarin.Forms.Color.FromHex("#A6A6A6"), Selected = false,
                    Title = "Bus",Description = vanDescription ??"",MeasurementDescription = vanDescriptionMeasurement ?? "",IsExpanded = false },
                new SelectedTransportType{Icon = "ixmenextransparentlorry.png",BackgroundColor = Xamarin.Forms.Color.FromHex("#A6A6A6"), Selected = false,
                    Title = "1-Tonne-Lorry",Description = oneTonneBusDescription ??"",MeasurementDescription = oneTonneBusDescriptionMeasurement ?? "",IsExpanded = false },
                new SelectedTransportType{Icon = "ixmenextransparentlorry.png",BackgroundColor = Xamarin.Forms.Color.FromHex("#A6A6A6"), Selected = false,
                    Title = "3-Tonne-Lorry",Description = threeTonneBusDescription ?? "",MeasurementDescription = threeTonneBusDescriptionMeasurement ?? "",IsExpanded = false }
            };

        /// <summary>
        /// Each entry packs a full legal form and its short suffix into one string joined by " = ".
        /// For example, "PUBLIC LIMITED COMPANY = Plc" split on " = " gives the form and the suffix
        /// "Plc". The whole string, including the joiner, is the only value an entry carries.
        /// </summary>
        public static ObservableCollection<BusinessRegisteredType> GetBusinessRegisteredTypes() =>
        new ObservableCollection<BusinessRegisteredType>
        {
            new BusinessRegisteredType{BusinessRegisteredTypes = "LIMITED LIABILITY = Ltd" },
            new BusinessRegisteredType{BusinessRegisteredTypes = "SOLE PROPIETORSHIP = Business Name" },
            new BusinessRegisteredType{BusinessRegisteredTypes = "PUBLIC LIMITED COMPANY = Plc" },
            new BusinessRegisteredType{BusinessRegisteredTypes = "UNLIMITED LIABAILTY = Ultd" },
            new BusinessRegisteredType{BusinessRegisteredTypes = "LIMITED BY GUARANTEE = Gte" },
            new BusinessRegisteredType{BusinessRegisteredTypes = "PRIVATE LIMITED LIABILITY = Pty Ltd"}
        };

        /// <summary>
        /// Three countries, each identified by Name only. Their state lists come from the three
        /// separate methods below, and nothing in this class maps a CountryModel to its list. The
        /// pairing therefore has to be made by the caller, for example "Ghana" with
        /// GhanaStatesModels.
        /// </summary>
        public static ObservableCollection<CountryModel> GetCountryModels() =>
            new ObservableCollection<CountryModel>
            {
                new CountryModel {Name = "Nigeria"},
                new CountryModel {Name = "Ghana"},
                new CountryModel {Name = "Togo"}
            };
        /// <summary>
        /// Nigerian states, each stored with the " State" suffix as part of NameOfState. Any
        /// comparison against a bare state name has to add or strip that suffix first.
        /// </summary>
        public static ObservableCollection<StatesModel> NigeriaStatesModels() =>
            new ObservableCollection<StatesModel>
            {
                new StatesModel{NameOfState = "Abia State"},
                new StatesModel{NameOfState = "Adamawa State"},
                new StatesModel{NameOfState = "Akwa Ibom State"},
                new StatesModel{NameOfState = "Anambra State"},
                new StatesModel{NameOfState = "Bauchi State"},
                new StatesModel{NameOfState = "Bayelsa State"},
                new StatesModel{NameOfState = "Benue State"},
                new StatesModel{NameOfState = "Borno State"},
                new StatesModel{NameOfState = "Cross River State"},
                new StatesModel{NameOfState = "Delta State"},
                new StatesModel{NameOfState = "Ebonyi State"},
                new StatesModel{NameOfState = "Edo State"},
                new StatesModel{NameOfState = "Ekiti State"},
                new StatesModel{NameOfState = "Enugu State"},
                new StatesModel{NameOfState = "Gombe State"},
                new StatesModel{NameOfState = "Imo State"},
                new StatesModel{NameOfState = "Jigawa State"},
                new StatesModel{NameOfState = "Kaduna State"},
                new StatesModel{NameOfState = "Kano State"},
                new StatesModel{NameOfState = "Katsina State"},
                new StatesModel{NameOfState = "Kebbi State"},
                new StatesModel{NameOfState = "Kogi State"},
                new StatesModel{NameOfState = "Kwara State"},
                new StatesModel{NameOfState = "Lagos State"},
                new StatesModel{NameOfState = "Nasarawa State"},
                new StatesModel{NameOfState = "Niger State"},
                new StatesModel{NameOfState = "Ogun State"},
                new StatesModel{NameOfState = "Ondo State"},
                new StatesModel{NameOfState = "Osun State"},
                new StatesModel{NameOfState = "Oyo State"},
                new StatesModel{NameOfState = "Plateau State"},
                new StatesModel{NameOfState = "Rivers State"},
                new StatesModel{NameOfState = "Sokoto State"},
                new StatesModel{NameOfState = "Taraba State"},
                new StatesModel{NameOfState = "Yobe State"},
                new StatesModel{NameOfState = "Zamfara State"},
            };
        /// <summary>
        /// Ghanaian regions, each stored with the " Region" suffix in NameOfState. The order here
        /// is a fixed display order and is not strictly alphabetical.
        /// </summary>
        public static ObservableCollection<StatesModel> GhanaStatesModels() =>
            new ObservableCollection<StatesModel>
            {
                new StatesModel{NameOfState = "Ahafo Region"},
                new StatesModel{NameOfState = "Ashanti Region"},
                new StatesModel{NameOfState = "Bono Region"},
                new StatesModel{NameOfState = "Bono East Region"},
                new StatesModel{NameOfState = "Central Region"},
                new StatesModel{NameOfState = "Eastern Region"},
                new StatesModel{NameOfState = "Greater Accra Region"},
                new StatesModel{NameOfState = "Northern Region"},
                new StatesModel{NameOfState = "North East Region"},
                new StatesModel{NameOfState = "Oti Region"},
                new StatesModel{NameOfState = "Savannah Region"},
                new StatesModel{NameOfState = "Upper East Region"},
                new StatesModel{NameOfState = "Upper West Region"},
                new StatesModel{NameOfState = "Volta Region"},
                new StatesModel{NameOfState = "Western Region"},
                new StatesModel{NameOfState = "Western North Region"},
            };
        /// <summary>
        /// Togolese entries are town names with no suffix, and several contain accented letters
        /// such as é. Comparing them with text from elsewhere only succeeds if both sides use the
        /// same characters and Unicode normalization.
        /// </summary>
        public static ObservableCollection<StatesModel> TogoStatesModels() =>
            new ObservableCollection<StatesModel>
            {
                new StatesModel{NameOfState = "Lomé"},
                new StatesModel{NameOfState = "Sokodé"},
                new StatesModel{NameOfState = "Kara"},
                new StatesModel{NameOfState = "Kpalimé"},
                new StatesModel{NameOfState = "Atakpamé"},
                new StatesModel{NameOfState = "Bassar"},
                new StatesModel{NameOfState = "Tsévié"},
                new StatesModel{NameOfState = "Aného"},
                new StatesModel{NameOfState = "Mango"},
                new StatesModel{NameOfState = "Dapaong"},
                new StatesModel{NameOfState = "Tchamba"},
                new StatesModel{NameOfState = "Niamtougou"},
                new StatesModel{NameOfState = "Bafilo"},
                new StatesModel{NameOfState = "Notsé"},
                new StatesModel{NameOfState = "Sotouboua"},
                new StatesModel{NameOfState = "Vogan"},
                new StatesModel{NameOfState = "Badou"},
            };
        /// <summary>
        /// A public, writable colour shared by every caller, and the same hex as the transport-card
        /// background. GetBanksAndNubanNumberNumbers below gives it to each bank entry as its
        /// starting BorderColor. Because Color is a struct, each entry copies the value when its
        /// list is built, so reassigning this field affects only lists built afterwards. Each
        /// bank's code there is a decimal in a KeyValuePair, and C# has no octal literals. A
        /// literal such as 044 is therefore stored as 44 and prints without its leading zero.
        /// </summary>
        public static Color Unselectedbordercolor = Color.FromHex("#A6A6A6");
        /// <summary>
        /// A second public, writable colour. A caller that assigns it to a bank entry's BorderColor
        /// gets a copy, so later changes to this field do not reach that entry.
        /// </summary>
        public static Color BorderColor = Color.FromHex("#CF5A00");
        private static Color backgroundcolor = Color.FromHex("#CF7200");

        //Bank
        public static ObservableCollection<BanksAndNubanNumberNumber> GetBanksAndNubanNumberNumbers() =>
                new ObservableCollection<BanksAndNubanNumberNumber>
                {
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Access Bank", 044),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Citibank", 023),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Diamond Bank", 063),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Ecobank",050),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("First Bank",011),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("First City Monument Bank",214),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Fidelity Bank",070),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Guaranty Trust Bank",058),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Heritage Bank",030),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Jaiz Bank", 301),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Keystone Bank Limited",082),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Providus Bank Plc",101),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Polaris Bank", 076),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Stanbic IBTC Bank Nigeria Limited",221),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Standard Chartered Bank", 068),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Polaris Bank", 076),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Stanbic IBTC Bank Nigeria Limited",221),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Standard Chartered Bank", 068),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Sterling Bank",232),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Suntrust Bank Nigeria Limited",100),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Union Bank of Nigeria",032),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("United Bank for Africa",033),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Unity Bank Plc",215),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Wema Bank",035),
                        BorderColor = Unselectedbordercolor},
                    new BanksAndNubanNumberNumber{BankAndCodePair = new System.Collections.Generic.KeyValuePair<string, decimal>("Zenith Bank",057),
                        BorderColor = Unselectedbordercolor}
                };
    }
}
