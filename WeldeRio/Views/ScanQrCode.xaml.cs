/*
 * Code-behind for a page that takes an order id either from the camera barcode scanner or from
 * manual input, and passes it to the view model's ConfirmQrCodeInfo. The constructor builds the
 * UI, then sets the binding context from the locator, then asks for camera permission. Switching
 * modes uses the InputGrid visual state together with ScanGrid visibility. The back button leaves
 * input mode first and only otherwise hands navigation to the view model.
 */
using System;
using WeldeRio.Controls;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanQrCode : ContentPage
    {
        /// <summary>
        /// Read from BindingContext on each access, so it is null if the context is ever set to
        /// another type.
        /// </summary>
        private ScanQrCodeViewModel _viewModel => BindingContext as ScanQrCodeViewModel;

        public ScanQrCode()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<ScanQrCodeViewModel>();
            // A failing permission request is only written to the console, so construction still
            // completes.
            Permision();
        }

        static void Permision()
        {
            try
            {
                GoogleVisionBarCodeScanner.Methods.AskForRequiredPermission();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        void InputSelected(object sender, EventArgs e)
        {
            VisualStateManager.GoToState(InputGrid, "Selected");
            // Hiding ScanGrid leaves only manual entry on screen; GobackClicked undoes both steps.
            ScanGrid.IsVisible = false;
        }

        private void CameraView_OnDetected(object sender, GoogleVisionBarCodeScanner.OnDetectedEventArg e)
        {
            try
            {
                // One event can hold several results; OrderId ends up with the last one's
                // DisplayValue.
                foreach (var result in e.BarcodeResults)
                {
                    // Confirmation runs once per detected value.
                    _viewModel.OrderId = result.DisplayValue;
                    _viewModel.ConfirmQrCodeInfo(_viewModel.OrderId);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        void SaveInput(object sender, EventArgs e)
        {
            // Sends whatever OrderId already holds; this handler assigns nothing.
            _viewModel.ConfirmQrCodeInfo(_viewModel.OrderId);
        }

        private async void Action()
        {
            await DisplayAlert("Results", _viewModel.OrderId, "OK");
        }

        void GobackClicked(object sender, System.EventArgs e)
        {
            // InputGrid visibility tells the mode: in input mode, back only returns to scanning
            // and does not navigate.
            if (InputGrid.IsVisible)
            {
                // Back to the "Normal" state, which hides the grid, so "Selected" shows it again.
                VisualStateManager.GoToState(InputGrid, "Normal");
                ScanGrid.IsVisible = true;
            }
            else
            {
                _viewModel.GobackClicked();
            }
           
        }

        async void IsFlashOn(object sender, EventArgs e)
        {
            try
            {
                // The icons swap before the await, and no catch block swaps them back.
                flash.IsVisible = false;
                flashoff.IsVisible = true;
                await Flashlight.TurnOnAsync();
            }
            catch (FeatureNotSupportedException fnsEx)
            {
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
            }
        }

        async void IsFlashOff(object sender, EventArgs e)
        {
            try
            {
                flashoff.IsVisible = false;
                flash.IsVisible = true;
                await Flashlight.TurnOffAsync();
            }
            catch (FeatureNotSupportedException ex)
            {
                // Unsupported-feature and general errors go to the view model's tracking, but
                // permission errors do not.
                _viewModel.TrackErrorAndAnalytics(ex);
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
                _viewModel.TrackErrorAndAnalytics(ex);
            }
        }
    }
}
