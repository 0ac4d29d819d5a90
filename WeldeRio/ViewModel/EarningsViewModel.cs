/*
 * Loads the signed-in user's earnings from the earnings repository and turns each stored detail
 * into a display item for a bound list. It also computes a total over that list. GetEarnings
 * drives the load and holds IsBusy true while it runs. GetEarningDetails reshapes each detail's
 * date text and parses its amount with the invariant culture. The back command pops the navigation
 * service.
 */
using IxmeNex.Services;
using IxteNex.Monies;
using IxteNex.Repository;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class EarningsViewModel:BaseViewModel
    {
        IAuthService _authService;
        IBusinessOwnersRepository _businessOwnersRepository;
        public INavigationService Navigation;
        IRiderRepository _riderRepository;
        readonly IEarningsRepository _earningsRepository;
        /// <summary>
        /// Created empty in the constructor and afterwards only appended to; the setter ignores
        /// assignment of the same instance.
        /// </summary>
        ObservableCollection<EarningDetail> _earningsList;

        string _totalPrice;
        decimal sumOfEarning;
        bool isBusy;
        
        public Command GobackCommand { get; set; }

        public ObservableCollection<EarningDetail> EarningsList
        {
            get
            {
                return _earningsList;
            }

            set
            {
                if (_earningsList == value)
                    return;
                _earningsList = value;
                OnPropertyChanged(nameof(EarningsList));
            }
        }

        /// <summary>
        /// Notifies on every set, so each load raises exactly one true and one false notification.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public string TotalPrice
        {
            get
            {
                return _totalPrice;
            }

            set
            {
                _totalPrice = value;
                OnPropertyChanged(nameof(TotalPrice));
            }
        }

        public EarningsViewModel(
            IAuthService authService,
            IBusinessOwnersRepository businessOwnersRepository,
            INavigationService navigation,
            IRiderRepository riderRepository,
            IEarningsRepository earningsRepository,
            IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            _earningsRepository = earningsRepository ?? throw new ArgumentNullException(nameof(earningsRepository));
           
            GobackCommand = new Command(GobackClicked);
            EarningsList = new ObservableCollection<EarningDetail>();
        }

        /// <summary>
        /// Does nothing when App.CurrentUserId is null. A null result from FindByID fails on the
        /// EarningDetailsList access and is handled by the catch below.
        /// </summary>
        public async void GetEarnings()
        {
            if (App.CurrentUserId != null)
            {
                try
                {
                    IsBusy = true;
                    Earnings earnings = await _earningsRepository.FindByID(App.CurrentUserId);
                    // A null detail list leaves both EarningsList and TotalPrice as they were.
                    if (earnings.EarningDetailsList != null)
                        GetEarningDetails(earnings);
                }
                catch (Exception e)
                {

                    // A load or parse failure is logged; the finally block still clears IsBusy so
                    // the spinner stops.
                    AnalyticsService.TrackError(e);
                    return;
                }
              
                finally
                {
                    IsBusy = false;
                }
              
            }
        }
        /// <summary>
        /// Appends one display item per stored detail to whatever EarningsList already holds, then
        /// recomputes TotalPrice over the whole list.
        /// </summary>
        private void GetEarningDetails(Earnings earnings)
        {
            foreach (EarningDetails detail in earnings.EarningDetailsList)
            {
                string dateEarned = null;
                // Splitting on single spaces turns "<date> <time> PM" into three parts. Only the
                // first two are kept, joined as "<date> \n <time>". A value with no space leaves
                // dateEarned null.
                var result = detail.DateEarned.Split(' ');
                {
                    if (result.Count() > 1)
                    {
                        var date = result[0];
                        var time = result[1];
                        var ampm = result.Length > 2 ? result[2] : string.Empty;
                        ampm.Trim();
                        dateEarned = date + " \n " + time;
                    }
                    // Amounts are stored with a point for the decimals. A non-numeric Earning throws,
                    // which aborts the whole load.
                    EarningsList.Add(new EarningDetail { Earning = detail.Earning,DateEarned = dateEarned,SumOfEarning = decimal.Parse(detail.Earning, CultureInfo.InvariantCulture).ToString() });
                }
            }
            // Sums every item in EarningsList, including any from earlier loads, and prefixes a
            // space: amounts "10.5" and "4" give " 14.5", formatted with the current culture.
            TotalPrice = $" {EarningsList.Sum(details => decimal.Parse(details.Earning, CultureInfo.InvariantCulture))}";
        }

        void GobackClicked()
        {
            // The navigation service is checked for null in the constructor, so this call needs no
            // guard.
            Navigation.GoBack();
        }
    }
}
