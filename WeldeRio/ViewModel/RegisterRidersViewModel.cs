/*
 * Registers a new rider under the signed-in user as owner. The page binds the driver's name,
 * email, phone and password, plus vehicle type, brand and colour. Picking a type calls
 * GetTransportTypes, which swaps BrandsList for that type's brand list from DataService.
 * SelectPhoto or Capture load a photo, show it, and record two paths: its device path in
 * App.RiderPhotoFullPath and a storage path in FolderPathRiderPhoto. CreateRiderCommand then signs
 * the rider up, uploads the photo and writes three records keyed by the new user id: the rider,
 * its realtime entry and its place in the owner's rider list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using IxmeNex.Services;
using IxteNex.RealtimeDataModel;
using IxteNex.RealtimeRepository;
using IxteNex.Repository;
using IxteNex.Users;
using WeldeRio.Models;
using WeldeRio.Services;
using BusinessRegisteredType = WeldeRio.Models.BusinessRegisteredType;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Command = Xamarin.Forms.Command;


namespace WeldeRio.ViewModel
{
    public class RegisterRidersViewModel : Base.BaseViewModel
    {
        INavigationService Navigation;
        private  IRiderRepository _riderRepository;
        private  IAuthService _authService;
        IRiderRealtimeRepository _realtimeRepository;
        private string _driversPassword;
        private string _driversName;
        private string _driversPhone;
        private string _driversEmail;
        private ObservableCollection<SelectedTransportType> _transportTypes;
        private ObservableCollection<VehicleBrands> _carBrand;
        private ObservableCollection<SelectedTransportColor> _transportColor;
        private BusinessRegisteredType _selectedTransportType;
        private SelectedTransportColor _selectedTransportColor;
        private VehicleBrands _selectedCarBrand;
        private VehicleBrands _selectedBikeBrand;
        private ObservableCollection<VehicleBrands> _bikeBrand;
        private VehicleBrands _selectedLorryBrand;
        private ObservableCollection<VehicleBrands> _lorryBrand;

        private VehicleBrands _selectedbusesBrand;
        private ObservableCollection<VehicleBrands> _busBrand;

        private IBusinessOwnersRepository _businessOwnersRepository;
        private IBusinessOwnerRidersRepository _businessOwnerRidersRepository;

        /// <summary>
        /// Name of the last picked or captured file; it is used only to build FolderPathRiderPhoto.
        /// </summary>
        private string _fileName;
        private ObservableCollection<VehicleBrands> _brandList;


        /// <summary>
        /// Storage path built from the business name and the file name. It is saved as the rider's
        /// ProfilePhoto and as RiderPhoto in the owner's list, and stays null until a photo is
        /// picked.
        /// </summary>
        public string FolderPathRiderPhoto { get; set; }
        /// <summary>
        /// These three strings are what CreateRiderCommandClicked saves as TransportType, Make and
        /// TransportColor; setting them raises no change notification.
        /// </summary>
        public string SelectedVehicleType { get; set; }
        public string SelectedVehicleBrand { get; set; }
        public string SelectedVehicleColor { get; set; }
        /// <summary>
        /// The saved rider's matching document fields are written as empty strings and are not
        /// taken from these image properties.
        /// </summary>
        public ImageSource ProofOfOwnership { get; set; }
        public ImageSource HackneyPermit { get; set; }
        public ImageSource InsuranceCertificate { get; set; }
        public ImageSource CertificateOfRoadWorthiness { get; set; }
        public ImageSource LocalGorvenmentRegistration { get; set; }
        public ImageSource LocalGorvernmentSticker { get; set; }
        public ImageSource Owner { get; set; }
        public ImageSource DriverPassportPhoto { get; set; }


        public Command GobackCommand { get; set; }
        public Command CreateRiderCommand { get; set; }

        public SelectedTransportColor SelectedTransportColor
        {
            get { return _selectedTransportColor; }
            set
            {
                _selectedTransportColor = value;
                OnPropertyChanged(nameof(_selectedTransportColor));
            }
        }


        /// <summary>
        /// Colour choices from DataService. The setter ignores the same reference, so assigning a
        /// new collection is what refreshes bindings.
        /// </summary>
        public ObservableCollection<SelectedTransportColor> TransportColor
        {
            get => _transportColor;
            set
            {
                if (_transportColor == value)
                    return;

                _transportColor = value;
                OnPropertyChanged(nameof(TransportColor));
            }
        }




        public BusinessRegisteredType SelectedTransportType
        {
            get { return _selectedTransportType; }
            set
            {
                _selectedTransportType = value;
                OnPropertyChanged(nameof(_selectedTransportType));
            }
        }



        public ObservableCollection<SelectedTransportType> TransportTypes
        {
            get => _transportTypes;
            set
            {
                if (_transportTypes == value)
                    return;

                _transportTypes = value;
                OnPropertyChanged(nameof(TransportTypes));
            }
        }

        /// <summary>
        /// Brand choices for the current vehicle type. GetTransportTypes replaces the whole
        /// collection rather than editing it, so each type switch raises one notification.
        /// </summary>
        public ObservableCollection<VehicleBrands> BrandsList
        {
            get => _brandList;
            set
            {
                if (_brandList == value)
                    return;

                _brandList = value;
                OnPropertyChanged(nameof(BrandsList));
            }
        }




        /// <summary>
        /// Each of the four driver fields skips the notification when the value is unchanged.
        /// DriversEmail and DriversPassword go to sign-up; DriversName is split into first and last
        /// names on save.
        /// </summary>
        public string DriversEmail
        {
            get => _driversEmail;
            set
            {
                if (_driversEmail == value)
                    return;

                _driversEmail = value;
                OnPropertyChanged(nameof(DriversEmail));
            }
        }
        public string DriversPhone
        {
            get => _driversPhone;
            set
            {
                if (_driversPhone == value)
                    return;

                _driversPhone = value;
                OnPropertyChanged(nameof(DriversPhone));
            }
        }
        public string DriversName
        {
            get => _driversName;
            set
            {
                if (_driversName == value)
                    return;

                _driversName = value;
                OnPropertyChanged(nameof(DriversName));
            }
        }
        public string DriversPassword
        {
            get => _driversPassword;
            set
            {
                if (_driversPassword == value)
                    return;

                _driversPassword = value;
                OnPropertyChanged(nameof(DriversPassword));
            }
        }


        /// <summary>
        /// One Rider per view model, filled in and saved by CreateRiderCommandClicked.
        /// </summary>
        private Rider _rider;


        ImageSource image;

        public ImageSource RiderPhoto
        {
            get => image;
            set
            {
                if (image == value)
                    return;
                image = value;
                OnPropertyChanged(nameof(RiderPhoto));

            }
        }




        /// <summary>
        /// Every dependency except analyticsService is null-checked here; analyticsService goes to
        /// the base class. The picker collections start empty and are then replaced by
        /// TransportType and TransportColors, so they hold DataService's lists when the constructor
        /// ends.
        /// </summary>
        public RegisterRidersViewModel(INavigationService navigation, IRiderRepository riderRepository, IBusinessOwnersRepository businessOwnersRepository,
             IAuthService authService, IRiderRealtimeRepository realtimeRepository, IAnalyticsService analyticsService,
             IBusinessOwnerRidersRepository businessOwnerRidersRepository) : base(analyticsService)
        {

            _authService = authService ?? throw new ArgumentNullException(nameof(authService));

            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            _realtimeRepository = realtimeRepository ?? throw new ArgumentNullException(nameof(realtimeRepository));
            _businessOwnerRidersRepository = businessOwnerRidersRepository ?? throw new ArgumentNullException(nameof(businessOwnerRidersRepository));

            _rider = new Rider();


            TransportColor = new ObservableCollection<SelectedTransportColor>();
            TransportTypes = new ObservableCollection<SelectedTransportType>();
            BrandsList = new ObservableCollection<VehicleBrands>();

            // A string converts implicitly to a file-based ImageSource; this image shows until
            // SelectPhoto or Capture sets RiderPhoto.
            RiderPhoto = "PlaceholderImage.jpeg";
            TransportType();
            TransportColors();

            CreateRiderCommand = new Command(CreateRiderCommandClicked);
        }




        /// <summary>
        /// Sign-up comes first because the returned user id becomes the rider's Id, the realtime
        /// record's key and the RiderId in the owner's list. The steps after it run in order, each
        /// awaited: upload, rider record, realtime record, owner list. The method is async void, so
        /// its exceptions surface only through the catch below.
        /// </summary>
        private async void CreateRiderCommandClicked()
        {

            string userId = null;
            try
            {
                // A null id skips every write and ends in the error alert below.
                userId = await _authService.SignUpEmailAsync(DriversEmail, DriversPassword);
                if (userId != null)
                {
                    _rider.Id = userId;
                    _rider.FullName = DriversName;
                    // Only the first two space-separated words are used: "Ada Grace Obi" gives
                    // FirstName "Ada" and LastName "Grace", and a single word leaves LastName
                    // empty. A null DriversName throws here, after sign-up, so the catch shows the
                    // generic message.
                    var split = DriversName.Split(' ');
                    var firstName = split[0];
                    var lastName = split.Length > 1 ? split[1] : string.Empty;
                    // The owner id and name come from the signed-in business's static App state.
                    _rider.OwnerId = App.CurrentUserId;
                    _rider.Owner = App.BusinessRegName;
                    _rider.PhoneNumber = DriversPhone;
                    _rider.FirstName = firstName;
                    _rider.LastName = lastName;
                    _rider.EmailAddress = DriversEmail;

                    _rider.ProfilePhoto = FolderPathRiderPhoto;
                    // The password goes only to the sign-in service; the record stores an empty
                    // string.
                    _rider.Password = string.Empty;

                    _rider.UserType = UserTypes.Riders;
                    _rider.City = "";
                    _rider.Country = "";
                    _rider.State = "";
                    _rider.Street = "";
                    _rider.HouseNumber = "";
                    _rider.Latitude = "";
                    _rider.Longitude = "";
                    _rider.Make = SelectedVehicleBrand;
                    _rider.TransportType = SelectedVehicleType;
                    _rider.TransportColor = SelectedVehicleColor;
                    _rider.TransportRegisterationNumber = "";
                    _rider.YearOfManufacture = "";
                    _rider.VehicleImage = "";
                    _rider.DriversLicense = "";
                    _rider.HackneyPermit = "";
                    _rider.InsuranceCertificate = "";
                    _rider.LocalGorvenmentRegistration = "";
                    _rider.LocalGorvernmentSticker = "";
                    _rider.ProofOfOwnership = "";
                    _rider.CertificateOfRoadWorthiness = "";
                    _rider.BankName = "";
                    _rider.BankAccountName = "";
                    _rider.BankAccountNumber = "";
                    // Stored as local time; .DateTime drops the offset.
                    _rider.CreationDateTime = DateTimeOffset.Now.DateTime;

                    // App.RiderPhotoFullPath is the device path from the last pick or capture, and
                    // it is the one path handed to UploadDocuments; FolderPathRiderPhoto is the
                    // path saved on the records.
                    var photoPaths = new List<string>
                    {
                        App.RiderPhotoFullPath
                    };

                    await _riderRepository.UploadDocuments(_rider, photoPaths);

                    // CreateNew decides only the navigation below; the realtime and owner-list
                    // writes run whether or not it is null.
                    var CreateNew = await _riderRepository.CreateAsync(_rider);

                    // The realtime entry starts with every field blank except Id and is stored
                    // under userId.
                    var rider = new RiderRealtimeData
                    {
                        Id = userId,
                        DeviceToken = "",
                        Latitude = "",
                        Longitude = "",
                        AdministrativeLevel1 = "",
                        TransportType = "",
                        UserName = "",
                        VehicleRegNumber ="",
                        PhoneNumber = "",
                    };

                    await _realtimeRepository.CreateAsync(rider, userId);

                    // The rider joins the owner's list, which ListOfRiders shows: an update adds it to
                    // the stored list, and an owner with no list yet starts one.
                    var ownerRiders = new BusinessOwnerDrivers
                    {
                        Id = App.CurrentUserId,
                        RiderDetailsList = new List<RiderDetails>
                        {
                            new RiderDetails { RiderId = userId, RiderFirstName = firstName, RiderLastName = lastName,
                                RiderPhone = DriversPhone, RiderPhoto = FolderPathRiderPhoto, RiderActive = "No" }
                        }
                    };
                    // A returned object with a null Id means the owner has no stored list yet. For
                    // an owner's first rider this calls CreateAsync; any later rider goes through
                    // UpdateAsync with a one-item list. A null result throws here and lands in the
                    // catch.
                    if ((await _businessOwnerRidersRepository.FindByID(App.CurrentUserId)).Id == null)
                        await _businessOwnerRidersRepository.CreateAsync(ownerRiders);
                    else
                        await _businessOwnerRidersRepository.UpdateAsync(ownerRiders);

                    // On null the page stays open and no message is shown.
                    if (CreateNew != null)
                    {
                        await Navigation.GoBack();
                    }
                }
                else
                {

                    Application.Current.MainPage.DisplayAlert("Error", "Something went wrong, try again", "ok");

                }


            }
            catch (Exception e)
            {
                // A failure after the sign-in account was made is not a taken email.
                AnalyticsService.TrackError(e);
                Application.Current.MainPage.DisplayAlert("Error", userId == null ? "Email already in use" : "Something went wrong, try again", "ok");

            }

        }


        /// <summary>
        /// Offers Gallery or Camera. Cancel, or dismissing the sheet, matches neither case, so
        /// nothing happens. The chosen method is started without being awaited.
        /// </summary>
        public async void UploadRiderImage()
        {
            var action =
                await Application.Current.MainPage.DisplayActionSheet("Select File Type To Upload", "Cancel", null,
                    "Gallery", "Camera");
            switch (action)
            {
                case "Camera":
                    Capture();
                    break;
                case "Gallery":
                    SelectPhoto();
                    break;
            }
        }

        /// <summary>
        /// Returns quietly when the user cancels the picker, because photo is then null.
        /// </summary>
        public async void SelectPhoto()
        {
            try
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "Please pick a photo"
                }) ;

                if (photo != null)
                {

                    _fileName = photo.FileName;
                    // Kept in static App state so CreateRiderCommandClicked can upload from it.
                    App.RiderPhotoFullPath = photo.FullPath;
                        Stream stream = await photo.OpenReadAsync();
                        var photoBytes = new MemoryStream();
                        // After the copy the MemoryStream sits at its end. ToArray returns the
                        // whole buffer whatever the position, so no rewind is needed.
                        await stream.CopyToAsync(photoBytes);

                        // Each image reads its own stream over the photo, so both show it.
                        RiderPhoto = ImageSource.FromStream(() => new MemoryStream(photoBytes.ToArray()));
                        App.RiderProfilePhoto = ImageSource.FromStream(() => new MemoryStream(photoBytes.ToArray()));

                        // A null BusinessRegName throws here, after the photo is already shown,
                        // and the catch asks for the business name. Example: "Swift Haul" with
                        // "IMG_7.jpg" gives "swift haul/documents/IMG_7.jpg".
                        var Name = App.BusinessRegName.ToLower();

                        FolderPathRiderPhoto = $"{Name}/documents/{_fileName}";
                }
            }
            catch (Exception e)
            {
                // Every exception, including a failed pick, shows this same message.
                await Application.Current.MainPage.DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");

            }
        }

        /// <summary>
        /// Same flow as SelectPhoto, with the camera as the source.
        /// </summary>
        private async void Capture()
        {
            try
            {
                var photo = await MediaPicker.CapturePhotoAsync();

                if (photo != null)
                {

                    _fileName = photo.FileName;
                    App.RiderPhotoFullPath = photo.FullPath;

                    Stream stream = await photo.OpenReadAsync();
                    var photoBytes = new MemoryStream();
                    await stream.CopyToAsync(photoBytes);

                    // Each image reads its own stream over the photo, so both show it.
                    RiderPhoto = ImageSource.FromStream(() => new MemoryStream(photoBytes.ToArray()));
                    App.RiderProfilePhoto = ImageSource.FromStream(() => new MemoryStream(photoBytes.ToArray()));

                    // Same path rule as SelectPhoto; a null business name throws into the catch.
                    var Name = App.BusinessRegName.ToLower();

                    FolderPathRiderPhoto = $"{Name}/documents/{_fileName}";
                }
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");

            }
        }


        /// <summary>
        /// Replaces rather than fills the collection, so the setter raises TransportTypes once.
        /// </summary>
        public void TransportType()
        {
            TransportTypes = new ObservableCollection<SelectedTransportType>(WeldeRio.Services.DataService.GetTransportType());
        }



        public void TransportColors()
        {
            TransportColor = new ObservableCollection<SelectedTransportColor>(WeldeRio.Services.DataService.GetTransportColors());
        }


        /// <summary>
        /// Reports the exception, then its message as a separate event, then the current
        /// connectivity.
        /// </summary>
        public void TrackErrorAndAnalytics(Exception e)
        {
            AnalyticsService.TrackError(e);
            AnalyticsService.TrackEvent(e.Message);
            AnalyticsService.TrackInternetAvailability();
        }


















        /// <summary>
        /// Chooses BrandsList from the vehicle type name. Car and PickUp share the car and van
        /// list, and both lorry sizes share the lorry and truck list. Matching is exact and
        /// case-sensitive, and an unknown name leaves BrandsList as it was.
        /// </summary>
        public void GetTransportTypes(string transportType)
        {
            switch (transportType)
            {
                case "MotorCycle":
                    Bike();
                    break;
                case "Car":
                    Car();
                    break;
                case "PickUp":
                    Car();
                    break;
                case "Bus":
                    BusesAndMiniBus();
                    break;
                case "1-Tonne-Lorry":
                    LorryAndTrucks();
                    break;
                case "3-Tonne-Lorry":
                    LorryAndTrucks();
                    break;
            }
        }



        public void GoBackClicked()
        {
            Navigation.GoBack();
        }


        /// <summary>
        /// Each of these four loaders swaps in a fresh collection from DataService.
        /// </summary>
        public void BusesAndMiniBus()
        {
            BrandsList =
               new ObservableCollection<VehicleBrands>(DataService.GetBusesAndMicroBuses());
        }


        public void Bike()
        {
            BrandsList =
               new ObservableCollection<VehicleBrands>(DataService.GetBikeModels());
        }

        private void Car()
        {
            BrandsList =
              new ObservableCollection<VehicleBrands>(DataService.GetCarAndVanModels());
        }

        private void LorryAndTrucks()
        {
            BrandsList =
              new ObservableCollection<VehicleBrands>(DataService.GetLorryAndTruckModels());
        }
    }
}
