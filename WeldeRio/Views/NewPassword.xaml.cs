/*
 * Popup that asks for a new password twice and closes with the result "true" only when both
 * entries match; otherwise it shows an alert and clears both fields for another try.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewPassword : Popup
    {
        public NewPassword()
        {
            InitializeComponent();
        }

        async void UpdatePassword(object sender, System.EventArgs e)
        {
            if (enterPassword.Text == enterConfrimPassword.Text)
            {
                // Whoever awaits this popup's result receives this string.
                Dismiss("true");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Password doesn't match, try again", "ok");
                // Both fields are cleared so the user types the password and its confirmation
                // again.
                enterPassword.Text = string.Empty;
                enterConfrimPassword.Text = string.Empty;
            }
        }
    }
}
