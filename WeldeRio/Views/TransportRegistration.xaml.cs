/*
 * Page code-behind that takes the view model from the locator and forwards picker changes and
 * upload taps to it. Picker values reach the view model as strings: the fuel type as the chosen
 * item's text, and each date in a format string. Image selection is left entirely to view model
 * methods.
 */
using WeldeRio.Controls;
using WeldeRio.Models;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportRegistration : ContentPage
    {
        /// <summary>
        /// Read again from BindingContext on each access; the "as" cast gives null if the context
        /// holds some other type.
        /// </summary>
        TransportRegisterationViewmodel _viewModel => BindingContext as TransportRegisterationViewmodel;
        public TransportRegistration()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<TransportRegisterationViewmodel>();
        }

        void SetTimeAndDate(object sender, EventArgs e)
        {

        }
        void SelectedFuelType(object sender, EventArgs e)
        {
            try
            {
                var comboBox = selectedFuelType;

                // SelectedIndex is -1 when nothing is chosen, so the Items lookup is skipped and
                // the earlier fuel type is kept.
                if (comboBox.SelectedIndex > -1)
                {
                    string selectedValue = comboBox.Items[comboBox.SelectedIndex];

                    _viewModel.SelectedFuelType = selectedValue;
                }
            }
            catch (Exception)
            {
            }
        }
        void SelectedDateOfManufacture(object sender, DateChangedEventArgs e)
        {
            // "Y" is the year-month pattern, so only the month and year reach the view model,
            // formatted for the current culture.
            _viewModel.DateOfManufacture = dateOfManufacture.Date.ToString("Y");
        }
        void SelectedDateOfRegistration(object sender, DateChangedEventArgs e)
        {
            // "d" is the culture's short date pattern; for example, 5 March 2021 becomes 3/5/2021
            // under en-US.
            _viewModel.DateOfRegistration = dateOfRegistration.Date.ToString("d");
        }

        void UploadTappedCar(object sender, EventArgs e)
        {
            _viewModel.SelectCarImage();
        }
        void UploadTappedLicenseFront(object sender, EventArgs e)
        {
            _viewModel.SelectDriversLicenceFront();
        }
        void UploadTappedLicenseBack(object sender, EventArgs e)
        {
            _viewModel.SelectDriversLicenseBack();
        }

        void DeleteTapped(object sender, EventArgs e)
        {

        }
    }
}
