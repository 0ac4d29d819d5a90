/*
 * Code-behind for a rider profile screen that takes its view model from the locator and passes
 * user actions to it. Each field-edit handler sets the prompt Title on the view model, then shows
 * a shared edit grid and slides its panel in. The tap handler calls CloseEdit, and the update
 * button first calls Update on the view model.
 */
using System;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RiderProfilePage : ContentPage
    {
        /// <summary>
        /// Read on each access; it is null if BindingContext is replaced by another type, so every
        /// handler relies on the constructor's assignment.
        /// </summary>
        private RiderProfilePageViewModel _viewModel => BindingContext as RiderProfilePageViewModel;
        
        public RiderProfilePage()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<RiderProfilePageViewModel>();
        }

        private void GobackClicked(object sender, EventArgs e)
        {
            _viewModel.GobackClicked();
        }

        private void UpdateViewTapped(object sender, EventArgs e)
        {
            CloseEdit();
        }

        private void OpenEdit()
        {
            UpdateGrid.IsVisible = true;
            Action<double> callback = input => this.UpdateView.TranslationY = input;
            
            // Tweens TranslationY from 300 to 0 over 300 ms, ticking every 16 ms, so the panel
            // rises into place.
            this.UpdateView.Animate("anim", callback, 300, 0, 16, 300, Easing.CubicInOut);
        }
        
        private void CloseEdit()
        {
            Action<double> callback = input => this.UpdateView.TranslationY = input;
            this.UpdateView.Animate("anim", callback, 300, 0, 16, 300, Easing.CubicInOut);
            // Animate returns at once, so the grid is hidden as the same 300-to-0 tween begins.
            UpdateGrid.IsVisible = false;
        }
        
        private void UpdateClicked(object sender, EventArgs e)
        {
            _viewModel.Update();
            CloseEdit();
        }

        private void UpdateEmail(object sender, EventArgs e)
        {
            _viewModel.Title = "Enter Email: ";
            OpenEdit();
        }
        
        private void UpdatePhone(object sender, EventArgs e)
        {
            _viewModel.Title = "Enter Phone: ";
            OpenEdit();
        }
        
        private void UpdateName(object sender, EventArgs e)
        {
            _viewModel.Title = "Enter Name: ";
            OpenEdit();
        }
        
        private void UpdatePassword(object sender, EventArgs e)
        {
            _viewModel.Title = "Enter Password: ";
            // Only the password prompt sets a placeholder hint and colour.
            _viewModel.Placeholder = "Min 9 Characters";
            _viewModel.PlaceholderColor = Color.DarkRed;
            OpenEdit();
        }
    }
}
