/*
 * Holds the form that completes a business owner's profile and saves it. Init receives the owner
 * record, and the constructor fills the country, bank and registration-type pick lists from
 * DataService; GetStates swaps in one country's states. Most text setters validate non-blank input
 * and re-evaluate SignUpCompleteCommand, which stays enabled only while the registered name is
 * present and no error is recorded. Running the command copies the form onto the record and builds
 * document paths from the lowercased registered name. It then uploads the logo and certificate
 * files, updates the record and, on a non-null response, opens the business owner home page.
 */
using IxmeNex.Services;
using IxteNex.Payments;
using IxteNex.Repository;
using IxteNex.Users;
using WeldeRio.Models;
using WeldeRio.Services;
using BusinessRegisteredType = WeldeRio.Models.BusinessRegisteredType;
using WeldeRio.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class InformationPageViewModel : BaseValidationViewModel<BusinessOwners>
    {
        public Command SignUpCompleteCommand { get; set; }

        public INavigationService Navigation { get; set; }

        private IAuthService _authService;
        private IRiderRepository _riderRepository;
        private IBusinessOwnersRepository _businessOwnersRepository;

        /// <summary>
        /// Set by Init from the passed record, and written back onto the record's Id at save.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Cert and LogoDoc are file names appended to the document folder path, e.g.
        /// BusinessRegisteredName "Acme Ltd" with LogoDoc "logo.png" gives "acme
        /// ltd/documents/logo.png".
        /// </summary>
        public string Cert { get; set; }
        public string LogoDoc { get; set; }

        /// <summary>
        /// The save copies these name strings into the record; the SelectedState,
        /// SelectedBusinessRegisteredType, SelectedBank and SelectedCountry objects below are not
        /// read there.
        /// </summary>
        public string SelectedStateName { get; set; }
        public string SelectedBusinessRegTypeName { get; set; }
        public string SelectedBankName { get; set; }
        public string SelectedCountryName { get; set; }

        private string _email;
        private string _phoneNumber;
        private string _password;
        private string _businessRegisteredName;
        private string _brandAddresses;
        private string _websiteOrSocialMediaLink;
        private string _businessRegistrationType;
        private string _logo;
        private string _numberOfRiders;
        private BankAccountDetails _bankAccountDetails;

        public CountryModel _selectedCountry;
        private StatesModel _selectedState;
        private ObservableCollection<StatesModel> _statesList;
        private ObservableCollection<BanksAndNubanNumberNumber> bankList;
        /// <summary>
        /// The record being edited: a blank instance until Init replaces it with the caller's
        /// object, whose fields the save then overwrites in place.
        /// </summary>
        private BusinessOwners _businessOwners;
        private BanksAndNubanNumberNumber _selectedBank;
        private BusinessRegisteredType _selectedBusinessRegType;
        private ObservableCollection<BusinessRegisteredType> _businessRegTypeList;

        private string folderPath, folderPathCert;

        private string _businessRegisteredNumber;
        private string _street;
        private string _houseNumber;
        private string _businessPhoneNumber;
        private string _businessEmail;
        private string _bankAccountNumber;

        private string _bankAccountName;

        private string _permitOrCertificate;

        private string s3BucketFolderPath;

        private ObservableCollection<StatesModel> stateList;

        /// <summary>
        /// The validated setters share one pattern: store the value, let Validate record an error
        /// when it is null, blank or whitespace, notify, then re-evaluate SignUpCompleteCommand so
        /// a new error disables it and a cleared one lets it re-enable.
        /// </summary>
        public string BankAccountName
        {
            get => _bankAccountName;
            set
            {
                _bankAccountName = value;

                Validate(() => !string.IsNullOrWhiteSpace(_bankAccountName), "Title must be provided.", nameof(BankAccountName));

                OnPropertyChanged("BankAccountName");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }
        public string BankAccountNumber
        {
            get => _bankAccountNumber;
            set
            {
                _bankAccountNumber = value;

                Validate(() => !string.IsNullOrWhiteSpace(_bankAccountNumber), "Title must be provided.", nameof(BankAccountNumber));

                OnPropertyChanged("BankAccountNumber");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }
        public string Street
        {
            get => _street;
            set
            {
                _street = value;

                Validate(() => !string.IsNullOrWhiteSpace(_street), "Title must be provided.", nameof(Street));

                OnPropertyChanged("Street");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }
        public string HouseNumber
        {
            get => _houseNumber;
            set
            {
                _houseNumber = value;

                Validate(() => !string.IsNullOrWhiteSpace(_houseNumber), "Title must be provided.", nameof(HouseNumber));

                OnPropertyChanged("HouseNumber");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }

        public string BusinessEmail
        {
            get => _businessEmail;
            set
            {
                _businessEmail = value;

                Validate(() => !string.IsNullOrWhiteSpace(_businessEmail), "Title must be provided.", nameof(BusinessEmail));

                OnPropertyChanged("BusinessEmail");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }
        /// <summary>
        /// Optional: no validation and no ChangeCanExecute, so a blank link never blocks the save;
        /// the save copies it into WebLink.
        /// </summary>
        public string Weblink
        {
            get => _websiteOrSocialMediaLink;
            set
            {
                _websiteOrSocialMediaLink = value;

                OnPropertyChanged("Weblink");
            }

        }

        /// <summary>
        /// Only blankness is checked here; the text becomes an int through Convert.ToInt32 at save,
        /// where "12" gives 12 and "twelve" throws FormatException, which the catch logs before any
        /// upload runs.
        /// </summary>
        public string NumberOfRiders
        {
            get => _numberOfRiders;
            set
            {
                _numberOfRiders = value;

                Validate(() => !string.IsNullOrWhiteSpace(_numberOfRiders), "Title must be provided.", nameof(NumberOfRiders));

                OnPropertyChanged("NumberOfRiders");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }

        public string BusinessPhoneNumber
        {
            get => _businessPhoneNumber;
            set
            {
                _businessPhoneNumber = value;

                Validate(() => !string.IsNullOrWhiteSpace(_businessPhoneNumber), "Title must be provided.", nameof(BusinessPhoneNumber));

                OnPropertyChanged("BusinessPhoneNumber");
                SignUpCompleteCommand.ChangeCanExecute();
            }
        }

        public string BusinessRegistrationNumber
        {
            get => _businessRegisteredNumber;
            set
            {
                _businessRegisteredNumber = value;

                Validate(() => !string.IsNullOrWhiteSpace(_businessRegisteredNumber), "Title must be provided.", nameof(BusinessRegistrationNumber));

                OnPropertyChanged("BusinessRegistrationNumber");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }

        public string BusinessRegisteredName
        {
            get => _businessRegisteredName;
            set
            {
                _businessRegisteredName = value;

                Validate(() => !string.IsNullOrWhiteSpace(_businessRegisteredName), "Title must be provided.", nameof(BusinessRegisteredName));

                OnPropertyChanged("BusinessRegisteredName");
                SignUpCompleteCommand.ChangeCanExecute();
            }
        }
        /// <summary>
        /// Raises change only; the saved logo path is built from LogoDoc, not from this property.
        /// </summary>
        public string Logo
        {
            get => _logo;
            set
            {
                _logo = value;

                OnPropertyChanged("Logo");
            }
        }
        /// <summary>
        /// Returns early when the value is unchanged; it records no validation error but still
        /// re-evaluates the command. The saved certificate path is built from Cert instead.
        /// </summary>
        public string PermitOrCertificate
        {
            get => _permitOrCertificate;
            set
            {
                if (_permitOrCertificate == value)
                {
                    return;
                }
                _permitOrCertificate = value;

                OnPropertyChanged("PermitOrCertificate");
                SignUpCompleteCommand.ChangeCanExecute();
            }

        }

        public BusinessRegisteredType SelectedBusinessRegisteredType
        {
            get { return _selectedBusinessRegType; }
            set
            {
                _selectedBusinessRegType = value;
                OnPropertyChanged(nameof(SelectedBusinessRegisteredType));
            }
        }

        public BanksAndNubanNumberNumber SelectedBank
        {
            get { return _selectedBank; }
            set
            {
                _selectedBank = value;
                OnPropertyChanged(nameof(SelectedBank));
            }
        }

        public StatesModel SelectedState
        {
            get { return _selectedState; }
            set
            {
                _selectedState = value;
                OnPropertyChanged(nameof(SelectedState));
            }
        }

        public CountryModel SelectedCountry
        {
            get { return _selectedCountry; }
            set
            {
                _selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        /// <summary>
        /// Unlike the other lists this one notifies, since GetStates replaces the whole collection
        /// after construction and a bound picker must see the new instance.
        /// </summary>
        public ObservableCollection<StatesModel> StateList
        {
            get { return stateList; }
            set
            {
                if (stateList == value)
                {
                    return;
                }
                stateList = value;
                OnPropertyChanged("StateList");
            }
        }

        /// <summary>
        /// Plain auto-properties that raise no PropertyChanged, so a view sees only the collection
        /// present when it binds; the constructor fills them before it returns.
        /// </summary>
        public ObservableCollection<CountryModel> CountryList { get; set; }

        public ObservableCollection<BusinessRegisteredType> BusinessRegisteredTypesList { get; set; }

        public ObservableCollection<BanksAndNubanNumberNumber> BankList { get; set; }


        public InformationPageViewModel(INavigationService navigation, IAuthService authService,
            IRiderRepository riderRepository, IBusinessOwnersRepository businessOwnersRepository, IAnalyticsService analyticsService) : base(analyticsService)
        {
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));

            // Gives the save a target even if Init is never called; Init swaps in the passed
            // record.
            _businessOwners = new BusinessOwners();

            // Empty collections first; the three loaders below then replace BankList, CountryList
            // and BusinessRegisteredTypesList with new filled ones, while StateList stays empty
            // until GetStates.
            BankList = new ObservableCollection<BanksAndNubanNumberNumber>();
            CountryList = new ObservableCollection<CountryModel>();
            StateList = new ObservableCollection<StatesModel>();
            BusinessRegisteredTypesList = new ObservableCollection<BusinessRegisteredType>();
            GetCountries();
            GetBankNames();
            GetBusinessRegisteredType();
            // The command is created after the lists are loaded; the setters call ChangeCanExecute
            // on it, so assigning a validated property before this line would throw
            // NullReferenceException.
            // As on the sign-up form, a field that fails its check, or no registered name, keeps
            // the save from running.
            SignUpCompleteCommand = new Command(SignUpComplete, () => !string.IsNullOrWhiteSpace(BusinessRegisteredName) && !HasErrors);
        }

        private void GetBusinessRegisteredType()
        {
            BusinessRegisteredTypesList = new ObservableCollection<BusinessRegisteredType>(DataService.GetBusinessRegisteredTypes());
        }

        private void GetBankNames()
        {
            BankList = new ObservableCollection<BanksAndNubanNumberNumber>(DataService.GetBanksAndNubanNumberNumbers());
        }


        private void GetCountries()
        {
            CountryList = new ObservableCollection<CountryModel>(DataService.GetCountryModels());

        }

        /// <summary>
        /// Matches the country name exactly and case-sensitively: "Ghana" loads Ghana's states,
        /// while "ghana" or any unlisted name falls to default and leaves StateList as it was, so
        /// the previous country's states remain.
        /// </summary>
        public void GetStates(string country)
        {
            switch (country)
            {
                case "Nigeria":
                    NigeriaStates();
                    break;
                case "Ghana":
                    GhanaStates();
                    break;
                case "Togo":
                    TogoStates();
                    break;
                default:
                    break;
            }
        }

        private void NigeriaStates()
        {
            StateList = new ObservableCollection<StatesModel>(DataService.NigeriaStatesModels());
        }

        private void TogoStates()
        {
            StateList = new ObservableCollection<StatesModel>(DataService.TogoStatesModels());
        }

        private void GhanaStates()
        {
            StateList = new ObservableCollection<StatesModel>(DataService.GhanaStatesModels());
        }

        /// <summary>
        /// UpdateBusinessOwnerAsync is async void, so this returns as soon as that method first
        /// awaits, and the command finishes before the upload does; failures are handled inside
        /// that method.
        /// </summary>
        private void SignUpComplete()
        {
            UpdateBusinessOwnerAsync();
            
        }
        private void GotoBusinessOwnerMainPage()
        {
            Navigation.NavigateTo<BusinessOwnerHomePageViewmodel>(); 
        }

        /// <summary>
        /// Runs in a fixed order: fill the record from the form, upload the two local files, then
        /// update the record. An exception anywhere, from the int conversion, the upload or the
        /// update, goes to the catch, which logs it with the method name and leaves the user on
        /// this page; if the upload throws, UpdateAsync is never called.
        /// </summary>
        private async void UpdateBusinessOwnerAsync()
        {
            try
            {
                // The command's CanExecute ensures a non-blank name here; its lowercased form is
                // the folder both document paths go under.
                string folderName = BusinessRegisteredName.ToLower();

                folderPathCert = folderName + "/documents/" + Cert;

                folderPath = folderName + "/documents/" + LogoDoc;

                _businessOwners.Id = Id;

                _businessOwners.Logo = folderPath;

                // The form has no city field, so City is saved as an empty string.
                _businessOwners.City = "";

                _businessOwners.Country = SelectedCountryName;
                _businessOwners.State = SelectedStateName;
                _businessOwners.Street = Street;
                _businessOwners.HouseNumber = HouseNumber;

                _businessOwners.WebLink = Weblink;
                _businessOwners.BusinessRegisteredName = BusinessRegisteredName;
                _businessOwners.BusinessRegisteredNumber = BusinessRegistrationNumber;
                _businessOwners.BusinessRegistrationType = SelectedBusinessRegTypeName;
                _businessOwners.BankName = SelectedBankName;
                _businessOwners.BankAccountName = BankAccountName;
                _businessOwners.BankAccountNumber = BankAccountNumber;
                _businessOwners.NumberOfRiders = Convert.ToInt32(NumberOfRiders);
                _businessOwners.PermitOrCertifacte = folderPathCert;
                // The business email is saved as the username.
                _businessOwners.Username = BusinessEmail;
                _businessOwners.BusinessPhoneNumber = BusinessPhoneNumber;
                // Stamped with the current UTC time on each save.
                _businessOwners.CreationDateTime = DateTimeOffset.UtcNow;

                List<string> paths = new List<string>();

                // Logo first, certificate second; these local paths come from App, while the
                // record's Logo and PermitOrCertifacte hold the folder paths built above.
                paths.Add(App.LogoFilePath);
                paths.Add(App.CertFilePath);

                await _businessOwnersRepository.UploadDocuments(_businessOwners, paths);

                var response = await _businessOwnersRepository.UpdateAsync(_businessOwners);

                // A null response counts as failure: App.BusinessRegName is not set, there is no
                // navigation and no message, and the form stays as filled.
                if (response != null)
                {
                    App.BusinessRegName = BusinessRegisteredName;
                    GotoBusinessOwnerMainPage();
                }
            }
            catch(Exception ex)
            {
                AnalyticsService.TrackError(ex, new Dictionary<string, string>
                {
                    ["Method"] = $"{nameof(InformationPageViewModel)}.{nameof(UpdateBusinessOwnerAsync)}()"
                });
            }

        }

        /// <summary>
        /// Leaves the page without saving; the record is only written to when the command runs.
        /// </summary>
        public void GoBackClicked()
        {
            Navigation.GoBack();
        }


        #region Init 
        /// <summary>
        /// Calls the base Init first, then keeps a reference to the passed record, so the save
        /// writes into the caller's instance, and copies its Id for the save to write back.
        /// </summary>
        public override void Init(BusinessOwners temp)
        {
            base.Init(temp);
            _businessOwners = temp;
            Id = temp.Id;
            _businessOwners.BrandName = temp.BrandName;
        }

        #endregion
    }
}
