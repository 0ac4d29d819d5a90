/*
 * Code-behind for a profile page whose binding context comes from the view model locator. The
 * email, phone, name and password handlers set a prompt title on the view model and slide an edit
 * panel up. Tapping the panel closes it without saving, while the update button calls the view
 * model's Update first. Opening and closing share one animation name, so starting either cancels
 * the other while it runs.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Casts BindingContext again on each access, so it yields null if the context is later set
        /// to another type.
        /// </summary>
        ViewModel.ProfilePageViewModel _viewModel => BindingContext as ViewModel.ProfilePageViewModel;
        public ProfilePage()
        {
            InitializeComponent();
            BindingContext = ViewModel.Base.ViewModelLocator.Resolve<ViewModel.ProfilePageViewModel>();
        }

        void GobackClicked(object sender, System.EventArgs e)
        {
            _viewModel.GobackClicked();
        }

        void UpdateViewTapped(object sender, System.EventArgs e)
        {
            CloseEdit();
        }

        void OpenEdit()
        {
            UpdateGrid.IsVisible = true;
            // Moves the panel from 300 to 0 over 300 ms, stepping every 16 ms; the grid is shown
            // first so that the slide can be seen.
            UpdateView.Animate("anim", input =>
            {
                UpdateView.TranslationY = input;
            }, 300, 0, 16, 300, Easing.CubicInOut);
        }

        void CloseEdit()
        {
            // Slides back down from 0 to 300, then hides the grid, unless opened again meanwhile.
            UpdateView.Animate("anim", input =>
            {
                UpdateView.TranslationY = input;
            }, 0, 300, 16, 300, Easing.CubicInOut, (value, cancelled) => UpdateGrid.IsVisible = cancelled);
        }

        void UpdateClicked(object sender, System.EventArgs e)
        {
            _viewModel.Update();
            CloseEdit();
        }

        void UpdateEmail(object sender, System.EventArgs e)
        {
            _viewModel.Title = "Enter Email: ";
            OpenEdit();
        }

        void UpdatePhone(object sender, System.EventArgs e)
        {
            _viewModel.Title = "Enter Phone: ";
            OpenEdit();
        }

        void UpdateName(object sender, System.EventArgs e)
        {
            _viewModel.Title = "Enter Name: ";
            OpenEdit();
        }

        void UpdatePassword(object sender, System.EventArgs e)
        {
            _viewModel.Title = "Enter Password: ";
            _viewModel.Placeholder = "Min 9 Characters";
            _viewModel.PlaceholderColor = Color.DarkRed;
            OpenEdit();
        }
    }
}
