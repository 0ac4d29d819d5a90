/*
 * Builds the general settings page from its compiled XAML and binds it to a view model resolved
 * through the locator.
 */
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralSettingsPage : ContentPage
    {
        /// <summary>
        /// Yields null whenever BindingContext holds any other type.
        /// </summary>
        GeneralSettingsPageViewModel _viewModel => BindingContext as GeneralSettingsPageViewModel;

        public GeneralSettingsPage()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<GeneralSettingsPageViewModel>();
        }
    }
}
