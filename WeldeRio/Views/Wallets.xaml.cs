/*
 * Wallet page code-behind: after InitializeComponent builds the XAML, the view model locator
 * supplies the binding context, and _viewModel casts it back, yielding null for any other type.
 */
using WeldeRio.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Wallets : ContentPage
    {
        WalletsViewModel _viewModel => BindingContext as WalletsViewModel;
        public Wallets()
        {
            InitializeComponent();
            BindingContext = ViewModel.Base.ViewModelLocator.Resolve<WalletsViewModel>();

        }

    }
}
