/*
 * Login-by-email page that builds its XAML layout, then binds to a view model resolved through
 * ViewModelLocator.
 */
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;

using Xamarin.Forms;

namespace WeldeRio.Views
{
    public partial class LoginEmailPage : ContentPage
    {
        /// <summary>
        /// Returns null when BindingContext holds any other type.
        /// </summary>
        LoginEmailPageViewModel _viewModel => BindingContext as LoginEmailPageViewModel;
        public bool Isvible;

        public LoginEmailPage()
        {

            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<LoginEmailPageViewModel>();

        }
    }
}
