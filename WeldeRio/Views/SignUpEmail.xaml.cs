/*
 * A sign-up page that takes its view model from ViewModelLocator and paints each input's text and
 * frame red or black whenever the view model reports validation error changes. It also checks the
 * phone number. When the number field gains focus, a four-digit code is sent by SMS and stored on
 * the view model. Three seconds later the user is prompted for that code, and a match sets the
 * view model's phoneNumberVerified flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxmeNex.Services;
using WeldeRio.ViewModel.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpEmail : ContentPage
    {
        bool IsOpen = false;
        bool IsOpenTwo = false;
        FileResult pickResult;
        
        /// <summary>
        /// Re-read from BindingContext on every access, so it is null whenever BindingContext is
        /// not a SignUpEmailViewModel.
        /// </summary>
        ViewModel.SignUpEmailViewModel _viewModel => BindingContext as ViewModel.SignUpEmailViewModel;
        public SignUpEmail()
        {
            InitializeComponent();
            BindingContextChanged += Page_BindingContextChanged;

            BindingContext = ViewModelLocator.Resolve<ViewModel.SignUpEmailViewModel>();
        }
        private void Page_BindingContextChanged(object sender, EventArgs e)
        {
            // Each context change adds a handler to whichever view model is current at that
            // moment.
            _viewModel.ErrorsChanged += ViewModel_ErrorsChanged;
        }

        private void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // True only when GetErrors returns a non-empty List<string>; null or any other
            // collection type counts as no error and paints black.
            var hasError = (_viewModel.GetErrors(e.PropertyName) as List<string>)?.Any() == true;
            var error = (_viewModel.GetErrors(_viewModel.FirstName) as List<string>)?.FirstOrDefault();
            // Property names not listed here leave the UI untouched.
            switch (e.PropertyName)
            {
                case nameof(_viewModel.FirstName):
                    enterFirstName.TextColor = hasError ? Color.Red : Color.Black;
                    firstNameFrame.BorderColor = hasError ? Color.Red : Color.Black;
                    break;
                case nameof(_viewModel.LastName):
                    enterLastName.TextColor = hasError ? Color.Red : Color.Black;
                    lastNameFrame.BorderColor = hasError ? Color.Red : Color.Black;
                    break;
                case nameof(_viewModel.Email):
                    enterEmail.TextColor = hasError ? Color.Red : Color.Black;
                    emailFrame.BorderColor = hasError ? Color.Red : Color.Black;
                    break;
                case nameof(_viewModel.PhoneNumber):
                    enterPhoneNumber.TextColor = hasError ? Color.Red : Color.Black;
                    phoneNumberFrame.BorderColor = hasError ? Color.Red : Color.Black;
                    break;
                case nameof(_viewModel.Password):
                    enterPassword.TextColor = hasError ? Color.Red : Color.Black;
                    passwordFrame.BorderColor = hasError ? Color.Red : Color.Black;
                    break;
                case nameof(_viewModel.BrandName):
                    enterBrandName.TextColor = hasError ? Color.Red : Color.Black;
                    brandNameFrame.BorderColor = hasError ? Color.Red : Color.Black;
                    break;
            }
        }

        public async Task GenerateSmsOtp()
        {
            // GetInt32's upper bound is exclusive, so this yields 0 to 9998, and "D4" pads to four
            // digits, e.g. 42 becomes "0042".
            string randomotp = RandomNumberGenerator.GetInt32(0, 9999).ToString("D4");
            var message = _viewModel.BrandName + ",\n" + "To verify your mobile number, \n Your OTP is " + "\n" + randomotp;
            var recipient = _viewModel.PhoneNumber;
            try
            {
                // The SMS service sends the code to the number entered alone, as the rider's
                // profile does, so only that phone's owner reads it.
                await ViewModelLocator.Resolve<IVerify>().VerifyPhoneSms("+234" + recipient.Remove(0, 1), message);
                // Stored only after the send returns without throwing, so a failed send leaves any
                // earlier code in place.
                _viewModel.MyrecentOTP = randomotp;
            }
            catch (FeatureNotSupportedException ex)
            {
            }
            catch (Exception ex)
            {
            }
        }

        private void EmailEntered(object sender, EventArgs eventArgs) 
        {
          
        }

        private async void NumberFocused(object sender, EventArgs e)
        {
            await GenerateSmsOtp();

            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
           {
               UserDialogs.Instance.Prompt(new PromptConfig()
               {
                   Title = "Verify Phone OTP",
                   Message = "Please enter OTP",
                   CancelText = "Cancel",
                   Placeholder = "Enter OTP",
                   InputType = InputType.Number,
                   OnAction = (result) => {
                       // Plain string comparison, so leading zeros count: typing "42" does not
                       // match "0042".
                       if (result.Value == _viewModel.MyrecentOTP)
                       {
                           _viewModel.phoneNumberVerified = true;
                       }
                       else
                       {
                           // On a mismatch the verified flag keeps its previous value.
                           Application.Current.MainPage.DisplayAlert("Alert", "Otp verification Error", "Ok");
                       }
                   }, 
               });

            return false;
           });
        }

        private void GobackTapped(object sender, EventArgs e)
        {
            _viewModel.GoBackClicked();
        }
    }
}
