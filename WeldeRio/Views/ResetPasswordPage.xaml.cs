/*
 * Code-behind that loads the page's XAML, then binds the page to a ResetPasswordViewModel obtained
 * from the view model locator.
 */
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        /// <summary>
        /// Re-reads BindingContext on each access; the as cast yields null whenever the context is
        /// not a ResetPasswordViewModel.
        /// </summary>
        private ResetPasswordViewModel _viewModel => BindingContext as ResetPasswordViewModel;
        public ResetPasswordPage()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<ResetPasswordViewModel>();
        }
    }
}
