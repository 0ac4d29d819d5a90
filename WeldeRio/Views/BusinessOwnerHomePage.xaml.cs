/*
 * Code-behind for the business owner home page: it resolves its view model, shows the user logo,
 * slides a side menu in and out, and passes each menu or tile tap to a view model method.
 */
using WeldeRio.Converters;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using FFImageLoading.Forms;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessOwnerHomePage : ContentPage
    {
        /// <summary>
        /// The BindingContext is cast on every access, so the handlers below get null if the
        /// context is replaced with another type.
        /// </summary>
        private BusinessOwnerHomePageViewmodel _viewModel => this.BindingContext as BusinessOwnerHomePageViewmodel;
        public BusinessOwnerHomePage()
        {
            InitializeComponent();
            // The handlers read _viewModel, so this assignment must come before any of them runs.
            this.BindingContext = ViewModelLocator.Resolve<BusinessOwnerHomePageViewmodel>();
            avatarView.Source = App.UserLogo;

        }

        void MenuTapped(object sender, System.EventArgs e)
        {
            OpenMenu();
        }

        void OpenMenu()
        {
            MenuGrid.IsVisible = true;
            // The grid is shown first so the menu is visible as it slides from -300 (off-screen
            // left) to 0 over 300 ms; both animations share the name "anim".
            MenuView.Animate("anim", new Action<double>((input) => {
                MenuView.TranslationX = input;
            }), -300, 0,
                   length: 300, easing: Easing.CubicInOut);
        }

        void CloseMenu()
        {
            // This runs the slide from OpenMenu in reverse, and Animate returns at once, so the
            // next line runs as the slide begins.
            MenuView.Animate("anim", new Action<double>((input) => {
                MenuView.TranslationX = input;
            }), 0, -300,
              length: 300, easing: Easing.CubicInOut);
            //hide grid
            MenuGrid.IsVisible = false;
        }

        void BoxViewTapped(object sender, EventArgs e)
        {
            CloseMenu();
        }

        void RiderTapped(object sender, EventArgs e)
        {
            // Each tap lowers BadgeCount by one and clears AutoHide before AddRider is called.
            _viewModel.BadgeCount = _viewModel.BadgeCount - 1;
            _viewModel.AutoHide = false;
            _viewModel.AddRider();
        }

        void ProfileTapped(object sender, EventArgs e)
        {
            _viewModel.Profile();
        }

        void OrdersTapped(object sender, EventArgs e)
        {
            _viewModel.Orders();
        }

        void AddressesTapped(object sender, EventArgs e)
        {

        }

        void Logout(object sender, EventArgs e)
        {
            _viewModel.Logout();
        }

        void HelpSupportTapped(object sender, EventArgs e)
        {
            _viewModel.HelpOrSupport();
        }

        void Earnings(object sender, EventArgs e)
        {
            _viewModel.Profit();
        }

        void ViewNumberOfRiders(object sender, EventArgs e)
        {
            _viewModel.Riders();
        }
    }
}
