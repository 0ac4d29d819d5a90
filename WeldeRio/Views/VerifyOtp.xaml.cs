/*
 * Popup that compares the typed code with whichever of App.VerifyEmailOtp or
 * App.VerifyPhoneNumUpdate is set, dismissing with "true" on a match.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyOtp : Popup
    {
        public VerifyOtp()
        {
            InitializeComponent();
        }
        private async void Button_Clicked(object sender, System.EventArgs e)
        {
            // A match needs exactly one stored code to be set, so if both are set, neither branch
            // matches and the alert shows.
            if (!string.IsNullOrEmpty(App.VerifyEmailOtp) && entryBx.Text == App.VerifyEmailOtp && string.IsNullOrEmpty(App.VerifyPhoneNumUpdate))
            {
                Dismiss("true");
            }
            else if (!string.IsNullOrEmpty(App.VerifyPhoneNumUpdate) && entryBx.Text == App.VerifyPhoneNumUpdate && string.IsNullOrEmpty(App.VerifyEmailOtp))
            {
                Dismiss("true");
            }
            else
            {
                // On mismatch the popup stays open and clears the entry for retry.
                await Application.Current.MainPage.DisplayAlert("Error", "wrong OTP entered, try again", "ok");
                entryBx.Text = string.Empty;
            }
        }
    }
}
