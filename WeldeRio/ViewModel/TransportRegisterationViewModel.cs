/*
 * Collects a rider's vehicle and licence details, lets the rider pick three photos, and saves
 * everything through the rider repository. Each photo picker shows a preview and stores the device
 * path in a static App property. It also builds a storage name: the lowercased business name, then
 * "/documents/", then the file name. UpdateRider copies the form into a Rider, uploads the three
 * files from those App paths, then updates the record, with a busy overlay page shown meanwhile.
 */
using IxmeNex.Services;
using WeldeRio.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using IxteNex;
using IxteNex.Users;
using IxteNex.Repository;
using WeldeRio.Models;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using WeldeRio.ViewModel.Base;
using System.IO;
using Xamarin.Essentials;
using WeldeRio.Views;

namespace WeldeRio.ViewModel
{
    public class TransportRegisterationViewmodel : BaseViewModel
    {
        readonly INavigationService Navigation;
        IAuthService _authService;
        private readonly IRiderRepository _riderRepository;


        public Command GobackCommand { get; set; }
        public Command UpdateCommand { get; set; }

        private ImageSource _licenceImageFront;

        private ObservableCollection<FuelType> _fuelTypes;
        private FuelType _selectedFuelType;

        public string CarRegNumber
        {
            get => _carRegNumber;
            set
            {
                // Setters here skip PropertyChanged when the value is unchanged, so assigning the
                // same value raises no notification.
                if (_carRegNumber == value)
                    return;

                _carRegNumber = value;
                OnPropertyChanged(nameof(CarRegNumber));
            }
        }

        public ImageSource DriversLicenceFront
        {
            get => _licenceImageFront;
            set
            {
                if (_licenceImageFront == value)
                {
                    return;
                }

                _licenceImageFront = value;
                OnPropertyChanged(nameof(DriversLicenceFront));
            }
        }
        public ImageSource DriversLicenceBack
        {
            get => _licenceImageBack;
            set
            {
                if (_licenceImageBack == value)
                {
                    return;
                }

                _licenceImageBack = value;
                OnPropertyChanged(nameof(DriversLicenceBack));
            }
        }
        public ImageSource CarImage
        {
            get => _carImage;
            set
            {
                if (_carImage == value)
                {
                    return;
                }

                _carImage = value;
                OnPropertyChanged(nameof(CarImage));
            }
        }

        public string DriversLicenseNumber
        {
            get => _driversLicenseNumber;
            set
            {
                if (_driversLicenseNumber == value)
                    return;

                _driversLicenseNumber = value;
                OnPropertyChanged(nameof(DriversLicenseNumber));
            }
        }
        public FuelType SelectedFuel
        {
            get => _selectedFuelType;
            set
            {
                _selectedFuelType = value;
                OnPropertyChanged(nameof(_selectedFuelType));
            }
        }

        /// <summary>
        /// These plain auto-properties raise no change notification, and UpdateRider reads them as
        /// they stand.
        /// </summary>
        public string DateOfManufacture { get; set; }
        public string DateOfRegistration { get; set; }
        /// <summary>
        /// SelectedFuelType, not SelectedFuel, is the value UpdateRider saves as the rider's fuel
        /// type.
        /// </summary>
        public string SelectedFuelType { get; set; }
        public string DriversLicenceFileNameFront { get; set; }
        public string DriversLicenceFileNameBack { get; set; }
        public string FolderPathRiderCarPhoto { get; set; }
        private string _driversLicenseNumber;
        private string _carRegNumber;
        private ImageSource _carImage;
        /// <summary>
        /// Shared by all three pickers, it holds only the most recently picked file name.
        /// </summary>
        private string _fileName;
        private Rider _rider;

        private ImageSource _licenceImageBack;

        public ObservableCollection<FuelType> FuelTypes
        {
            get => _fuelTypes;
            set
            {
                if (_fuelTypes == value)
                {
                    return;
                }

                _fuelTypes = value;
                OnPropertyChanged(nameof(FuelTypes));
            }
        }


        public TransportRegisterationViewmodel(INavigationService navigation, IAuthService authService, IRiderRepository riderRepository,
            IAnalyticsService analyticsService) : base(analyticsService)
        {
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            // _rider is created once and reused, so each UpdateRider call overwrites the fields of
            // the same object.
            _rider = new Rider();
            FuelTypes = new ObservableCollection<FuelType>();

            GobackCommand = new Command(GobackClicked);
            UpdateCommand = new Command(UpdateRider);
            // Fuel types load synchronously from DataService while the view model is built.
            GetFuelTypes();
        }

        public void GetFuelTypes()
        {
            FuelTypes = new ObservableCollection<FuelType>(DataService.GetFuelTypes());
        }

        /// <summary>
        /// Cancelling the picker returns null and leaves the earlier preview and paths untouched.
        /// Any exception ends in the same alert, for example App.BusinessRegName being null when
        /// ToLower runs. A business name "North Star" and file "a.jpg" give "north
        /// star/documents/a.jpg".
        /// </summary>
        public async void SelectDriversLicenceFront()
        {
            var options = new MediaPickerOptions()
            {
                Title = "Please Select a File"
            };

            try
            {
                var result = await MediaPicker.PickPhotoAsync(options);
                if (result != null)
                {
                    _fileName = result.FileName;
                    var stream = await result.OpenReadAsync();
                    // The stream is opened once, and the factory returns that same instance
                    // whenever the image source asks for it.
                    DriversLicenceFront = ImageSource.FromStream(() => stream);
                    // UpdateRider uploads the file from this full device path, while the relative
                    // name built below is what gets saved on the rider.
                    App.RiderLicenseFrontFullPath = result.FullPath;


                    var folderName = App.BusinessRegName.ToLower();
                    DriversLicenceFileNameFront = folderName + "/documents/" + _fileName;
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
            }
        }
        /// <summary>
        /// Follows the front-side flow but fills the back-side preview, App path and file name.
        /// </summary>
        public async void SelectDriversLicenseBack()
        {
            var options = new MediaPickerOptions()
            {
                Title = "Please Select a File"
            };

            try
            {
                var result = await MediaPicker.PickPhotoAsync(options);
                if (result != null)
                {
                    _fileName = result.FileName;
                    var stream = await result.OpenReadAsync();
                    DriversLicenceBack = ImageSource.FromStream(() => stream);

                    App.RiderLicenseBackFullPath = result.FullPath;

                    var folderName = App.BusinessRegName.ToLower();
                    DriversLicenceFileNameBack = folderName + "/documents/" + _fileName;
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
            }
        }

        /// <summary>
        /// Follows the licence flow, except the device path is stored before the stream opens. A
        /// failure while opening the stream therefore still leaves App.RiderCarImageFullPath set.
        /// </summary>
        public async void SelectCarImage()
        {
            var options = new MediaPickerOptions()
            {
                Title = "Please Select a File"
            };

            try
            {
                var result = await MediaPicker.PickPhotoAsync(options);
                if (result != null)
                {
                    _fileName = result.FileName;

                    App.RiderCarImageFullPath = result.FullPath;

                    var stream = await result.OpenReadAsync();

                    CarImage = ImageSource.FromStream(() => stream);

                    var folderName = App.BusinessRegName.ToLower();
                    FolderPathRiderCarPhoto = folderName + "/documents/" + _fileName;
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
            }
        }


        /// <summary>
        /// The overlay is pushed onto the page stack first, so every exit path calls GoBack once to
        /// remove it. Documents upload before the record update. If either call throws, or
        /// UpdateAsync returns null, the code falls through to the error alert.
        /// </summary>
        public async void UpdateRider()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new BusyOverlay());

            try
            {
                _rider.Id = App.CurrentUserId;
                _rider.DriversLicense = DriversLicenseNumber;
                _rider.VehicleImage = FolderPathRiderCarPhoto;
                _rider.DriversLicenseFrontImage = DriversLicenceFileNameFront;
                _rider.DriversLicenseBackImage = DriversLicenceFileNameBack;
                _rider.FuelType = SelectedFuelType;
                _rider.YearOfManufacture = DateOfManufacture;
                _rider.DateOfRegistration = DateOfRegistration;
                _rider.TransportRegisterationNumber = CarRegNumber;
                _rider.Owner = App.BusinessRegName;


                // Upload order is car image, then licence front, then licence back. A path stays
                // as App last held it if its picker never succeeded this session.
                var documents = new List<string>() { App.RiderCarImageFullPath, App.RiderLicenseFrontFullPath, App.RiderLicenseBackFullPath };
            
                await _riderRepository.UploadDocuments(_rider, documents);

                var result = await _riderRepository.UpdateAsync(_rider);

                if (result != null)
                {
                    await Navigation.GoBack();
                    return;
                }
            }
            catch (Exception ex)
            {
                AnalyticsService.TrackError(ex);
            }

            // Not saved: the busy overlay goes, and the rider is told.
            await Navigation.GoBack();
            await Application.Current.MainPage.DisplayAlert("Error", "Transport details not saved, try again", "ok");
        }

        /// <summary>
        /// Returns to the previous page without saving anything entered on this screen.
        /// </summary>
        private void GobackClicked()
        {
            Navigation.GoBack();
        }


    }
}
