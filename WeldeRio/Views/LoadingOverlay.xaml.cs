/*
 * Popup page that also shows a separate Acr.UserDialogs loading indicator as soon as it is
 * constructed.
 */
namespace WeldeRio.Views
{
	using Rg.Plugins.Popup.Pages;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingOverlay : PopupPage
	{
		public LoadingOverlay()
		{
			this.InitializeComponent();
			Load();
		}
		private static void Load()
		{
			// Cancelling the indicator calls HideLoading to dismiss it, and the clear mask leaves
			// the screen behind it visible.
			Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", () => Acr.UserDialogs.UserDialogs.Instance.HideLoading(), "", true, Acr.UserDialogs.MaskType.Clear);
		}
	}
}
