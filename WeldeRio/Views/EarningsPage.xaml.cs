/*
 * Shows earnings by resolving its view model from the locator when constructed and asking it to
 * load earnings each time the page appears.
 */
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EarningsPage : ContentPage
    {
        EarningsViewModel _viewModel => BindingContext as EarningsViewModel;

        public EarningsPage()
        {
            InitializeComponent();

            BindingContext = ViewModelLocator.Resolve<EarningsViewModel>();
        }

        protected override void OnAppearing()
        {
            // This runs on every appearance, so the earnings reload whenever the user returns to
            // the page.
            _viewModel.GetEarnings();
           
            base.OnAppearing();
        }
    }
}
