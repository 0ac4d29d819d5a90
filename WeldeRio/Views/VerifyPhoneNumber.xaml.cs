/*
 * Builds the compiled XAML page, then binds it to a NewPasswordViewModel resolved by the locator.
 */
using WeldeRio.ViewModel;
using Xamarin.Forms.Xaml;
using WeldeRio.ViewModel.Base;

namespace WeldeRio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VerifyPhoneNumber
	{
		public VerifyPhoneNumber()
		{
			InitializeComponent();
            // Assigned after InitializeComponent, once the XAML-declared bindings exist.
            BindingContext = ViewModelLocator.Resolve<NewPasswordViewModel>();
        }
	}
}
