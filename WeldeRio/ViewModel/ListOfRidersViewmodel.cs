/*
 * Loads the riders linked to the current user and exposes them for display. GetRiders looks up the
 * owner-riders record by App.CurrentUserId and holds IsBusy true while GetRiderDetails downloads
 * each rider's photo in turn and appends one RiderDetail per rider to RiderList. BackGroundColor
 * is a single value for the whole view model, reset from each rider's active flag as the loop
 * runs. Goback returns to the previous page.
 */
using IxmeNex.Services;
using IxteNex.Repository;
using IxteNex.Users;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class ListOfRidersViewmodel : BaseViewModel
    {
        private readonly IRiderRepository _riderRepository;

        private IBusinessOwnersRepository _businessOwnersRepository;

        private IBusinessOwnerRidersRepository _businessOwnerRidersRepository;

        private IAuthService _authService;

        private INavigationService _navigation;

        private ObservableCollection<RiderDetails> _riders;
        public ObservableCollection<RiderDetails> Riders
        {
            get { return _riders; }
            set
            {
                if (_riders == value)
                {
                    return;
                }
                _riders = value;
                OnPropertyChanged("Riders");
            }
        }

        private ObservableCollection<RiderDetail> _riderList;
        public ObservableCollection<RiderDetail> RiderList
        {
            get { return _riderList; }
            set
            {
                if (_riderList == value)
                {
                    return;
                }
                _riderList = value;
                OnPropertyChanged("RiderList");
            }
        }

        private readonly IGoogleMapsService _googleMapsService;
        private IPushNotificationService _pushNotificationService;

        private List<RiderDetail> rDList;

        private string _totalPrice;

       

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        private Color _backGroundColor;

        public Color BackGroundColor
        {
            get => _backGroundColor;
            set
            {
                _backGroundColor = value;
                OnPropertyChanged("BackGroundColor");
            }
        }


        public ListOfRidersViewmodel(IBusinessOwnersRepository businessOwnersRepository, INavigationService navigation, IRiderRepository riderRepository, IBusinessOwnerRidersRepository businessOwnerRidersRepository, IAnalyticsService analyticsService) : base(analyticsService)
        {
            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            _businessOwnerRidersRepository = businessOwnerRidersRepository ?? throw new ArgumentNullException();
            _navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            // Created directly here rather than passed in like the other services.
            _pushNotificationService = new PushNotificationService();
            // Starts empty and is only appended to by GetRiderDetails; nothing in this class
            // clears it, so each GetRiders call adds to what is already listed.
            RiderList = new ObservableCollection<RiderDetail>();

            // Orange is also the colour used for an inactive rider.
            BackGroundColor = Color.Orange;
        }

      

        //Riders that are attached to Business Owners 
        public async void GetRiders()
        {
            // With no current user id nothing loads and IsBusy is left as it was.
            if (App.CurrentUserId != null)
            {
                try
                {
                    IsBusy = true;
                    // A null result makes the RiderDetailsList access throw
                    // NullReferenceException, which the catch logs.
                    var bizOwner = await _businessOwnerRidersRepository.FindByID(App.CurrentUserId);

                    if(bizOwner.RiderDetailsList != null)
                    {
                        await GetRiderDetails(bizOwner);
                    }
                 
                }
                catch (Exception ex)
                {
                    // A failed lookup or photo download ends the load; finally still clears IsBusy.
                    AnalyticsService.TrackError(ex);
                    return;
                }
                finally
                {
                    // Runs once GetRiderDetails has finished, photos included.
                    IsBusy = false;
                }
            }
            
        }

        public async Task GetRiderDetails(BusinessOwnerDrivers ownerRiders)
        {
            ImageSource imageSource;
            

            // Riders are handled one at a time: each photo download is awaited before the next
            // starts, so n riders mean n sequential downloads, and RiderList grows as each
            // finishes.
            foreach (RiderDetails riderDetails in ownerRiders.RiderDetailsList)
            {
                byte[] riderProfilePhoto = await _businessOwnerRidersRepository.DownloadDocument(riderDetails.RiderPhoto);
                // riderProfilePhoto is declared inside the loop, so each lambda keeps its own
                // rider's bytes; every call of the factory wraps them in a new MemoryStream, so
                // the image can be read more than once.
                imageSource = ImageSource.FromStream(() => new MemoryStream(riderProfilePhoto));

                // Exact, case-sensitive match on "Yes". The colour is shared, so after the loop it
                // reflects the last rider: riders "Yes" then "No" leave it Orange.
                if (riderDetails.RiderActive == "Yes")
                {
                    BackGroundColor = Color.Green;
                }
                else
                {
                    BackGroundColor = Color.Orange;
                }

                RiderList.Add(new RiderDetail
                {
                    RiderFirstName = riderDetails.RiderFirstName,
                    RiderLastName = riderDetails.RiderLastName,
                    RiderId = riderDetails.RiderId,
                    RiderPhoto = imageSource,
                    RiderPhone = riderDetails.RiderPhone,
                    RiderActive = riderDetails.RiderActive
                }) ;
            }
        }

        public void Goback()
        {
            _navigation.GoBack();
        }
    }
}
