using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HelpOrSupport : ContentPage
	{
        /// <summary>
        /// Null whenever the binding context is not a HelpOrSupportViewModel.
        /// </summary>
        private HelpOrSupportViewModel _viewModel => BindingContext as HelpOrSupportViewModel;
        public HelpOrSupport ()
		{
            InitializeComponent();
            // The title bar's back-arrow tap binds to GobackCommand, which resolves only once this
            // view model becomes the binding context.
            BindingContext = ViewModelLocator.Resolve<HelpOrSupportViewModel>();
        }
	}
}
