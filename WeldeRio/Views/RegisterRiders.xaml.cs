/*
 * Code-behind for a registration page that resolves its view model and forwards UI events to it.
 * Tap handlers call view model actions directly, while the three picker handlers copy the chosen
 * item's text into matching view model properties. Only the transport type handler also calls
 * GetTransportTypes with that text. Picker exceptions are passed to TrackErrorAndAnalytics instead
 * of leaving the handler.
 */
using System;
using System.CodeDom.Compiler;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterRiders : ContentPage
    {
        /// <summary>
        /// Re-evaluated on every access with an `as` cast, so it yields null if BindingContext
        /// holds any other type.
        /// </summary>
        ViewModel.RegisterRidersViewModel _viewModel => BindingContext as ViewModel.RegisterRidersViewModel;

        public RegisterRiders()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so the XAML bindings attach to the resolved view
            // model.
            BindingContext = ViewModel.Base.ViewModelLocator.Resolve<ViewModel.RegisterRidersViewModel>();
        }
        private void GobackTapped(object sender, EventArgs e)
        {
            _viewModel.GoBackClicked();
        }
        private void UploadPassportPhoto(object sender, EventArgs e)
        {
            _viewModel.UploadRiderImage();
        }
        void SelectedTransportType(object sender, EventArgs ev)
        {
            var vehicle = selectedTransportType;
            try
            {
                // A Picker reports -1 when nothing is selected, so this guard skips cleared or
                // empty pickers.
                if (vehicle.SelectedIndex > -1)
                {
                    string select = vehicle.Items[vehicle.SelectedIndex];
                    // The property is set before GetTransportTypes runs with the same string.
                    _viewModel.SelectedVehicleType = select;
                    _viewModel.GetTransportTypes(select);
                }
            }
            catch (Exception ex)
            {
                _viewModel.TrackErrorAndAnalytics(ex);
            }
        }
        void SelectedTransportBrand(object sender, EventArgs e)
        {
            var brand = selectVehicleBrand;
            try
            {
                if (brand.SelectedIndex > -1)
                {
                    string select = brand.Items[brand.SelectedIndex];
                    _viewModel.SelectedVehicleBrand = select;
                }
            }
            catch (Exception ex)
            {
                _viewModel.TrackErrorAndAnalytics(ex);
            }
        }
        void SelectedVehicleColor(object sender, EventArgs e)
        {
            try
            {
                var color = selectTransportColor;
                if (color.SelectedIndex > -1)
                {
                    string select = color.Items[color.SelectedIndex];
                    _viewModel.SelectedVehicleColor = select;
                }
            }
            catch (Exception ex)
            {
                _viewModel.TrackErrorAndAnalytics(ex);
            }
        }
    }
}
