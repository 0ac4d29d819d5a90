/*
 * Builds the login page from its compiled XAML and binds it to a LoginPageViewModel taken from
 * ViewModelLocator.
 */
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    /// <summary>
    /// Entry screen: email login or registration.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the bindings declared in the XAML already exist
            // when the view model arrives.
            BindingContext = ViewModelLocator.Resolve<LoginPageViewModel>();
        }
    }
}
