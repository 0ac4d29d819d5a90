/*
 * Drives the app's business-owner screens end to end through AppDriver. It types into entries,
 * taps views and waits with Until, then checks the results in the User table, the document store,
 * the sign-in service, and the recorded dialogs, SMS and e-mails. Each test makes its own owner
 * with a fresh e-mail address, either through the screens with SignUp or directly with
 * CreateOwner, which registers the account and writes the record. Counts of dialogs already shown
 * are taken before an action, so that only the alerts raised after it are searched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Amazon.DynamoDBv2.Model;
using IxmeNex.Repository.AWS;
using IxteNex.Users;
using WeldeRio.Host;
using WeldeRio.ViewModel;
using WeldeRio.Views;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static WeldeRio.Tests.AppDriver;

namespace WeldeRio.Tests
{
    /// <summary>
    /// Business-owner jobs J1-J5: sign up, business details, log in, reset password, owner home.
    /// </summary>
    public class OwnerAccountTests
    {
        static readonly AWSConfiguration Aws = new AWSConfiguration();

        [Fact]
        public void SignUpMailsACodeThatVerifyOtpTakesAndCreatesTheOwnerAfterRefusingAWrongOne()
        {
            // The phone's code goes by SMS to the number entered alone, and typed back verifies it.
            var unverified = NewEmail();
            var form = FillSignUp(unverified, "secret-pass1");
            // Eight random digits after 080 give the phone number for this run.
            var phone = "080" + new Random().Next(10000000, 99999999);
            EntryBy("Phone : ").Text = phone;
            // IsFocused is read-only, so the entry is marked as focused through its property key,
            // the way a platform renderer would do it.
            EntryBy("Phone : ").SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // The SMS goes to the international form of the number, so 08012345678 becomes
            // +2348012345678; the four digits that follow the OTP text become the answer to the
            // prompt.
            UserDialogs.PromptAnswer = Regex.Match(Sms("+234" + phone.Substring(1)), @"OTP\+is\+%0A(\d{4})").Groups[1].Value;
            Until(() => form.phoneNumberVerified, "the phone verified");
            // Cleared so that later prompts in the same process get no ready answer.
            UserDialogs.PromptAnswer = null;

            // The e-mail code's popup dismissed: back on the form, no owner, no wrong-email alert.
            var shown = UserDialogs.Shown.Count;
            Tap("signUpButton");
            VerifyOtp dismissed = null;
            Until(() => (dismissed = Popup.Open.OfType<VerifyOtp>().LastOrDefault()) != null, "the VerifyOtp popup");
            // Closed with no result, as if the user left without entering a code.
            dismissed.Dismiss(null);
            UntilOn<SignUpEmail>();
            // OwnersWithEmail scans the User table, so a count of 0 means the dismissed sign-up
            // wrote no record at all.
            Assert.Equal(0, OwnersWithEmail(unverified));
            Assert.DoesNotContain(UserDialogs.Shown.Skip(shown).OfType<AlertConfig>(), a => a.Message == "Email is incorrect");

            var email = NewEmail();
            // A fresh address, signed up after first entering a wrong code.
            var owner = SignUp(email, "secret-pass1", wrongCodeFirst: true);

            // Once sign-up succeeds, the app holds the new owner's id as its current user.
            Assert.Equal(owner.Id, App.CurrentUserId);
            var record = new BusinessOwnerRepository(Aws).FindByID(owner.Id).Result;
            Assert.Equal((email, UserTypes.BusinessOwners, "Ada Obi", "Ada's Rides"),
                (record.EmailAddress, record.UserType, record.FullName, record.BrandName));
            // Logging in with the same e-mail and password answers the same id, so the account id
            // and the record id are one.
            Assert.Equal(owner.Id, Platform.Auth.LoginEmailAsync(email, "secret-pass1").Result);
            // The sign-in service keeps the password, the record none.
            Assert.True(string.IsNullOrEmpty(record.Password));
        }

        [Fact]
        public void BusinessDetailsUploadLogoAndCertificateUpdateTheOwnerAndOpenHome()
        {
            var email = NewEmail();
            var owner = SignUp(email, "secret-pass1", wrongCodeFirst: false);
            // A unique name, because the owner's documents are stored in a folder named after it.
            var name = "Rides " + Guid.NewGuid().ToString("N");
            var logo = TempFile("logo.png", "logo bytes");
            var cert = TempFile("cert.pdf", "certificate");

            // A field that fails its check keeps Complete from saving.
            EntryBy("Registered Name : ").Text = " ";
            // A name of one space fails its check and keeps Complete disabled; a real name enables
            // it again.
            Assert.False(Find<Button>("completeButton").IsEnabled);
            EntryBy("Registered Name : ").Text = name;
            Assert.True(Find<Button>("completeButton").IsEnabled);
            EntryBy("Registration Number : ").Text = "RC-1234";
            Pick(Find<Picker>("selectbusinessRegistrationType"), "LIMITED LIABILITY = Ltd");
            EntryBy("Business Email").Text = "desk@" + email.Split('@')[1];
            EntryBy("Business Phone Number").Text = "08012345678";
            EntryBy("Website or Social Media Link").Text = "https://rides.test";
            EntryBy("Number of Riders").Text = "4";
            // The Gallery choice picks from MediaPicker.Result.
            MediaPicker.Result = new FileResult(logo);
            Platform.ActionSheetAnswer = "Gallery";
            Tap("uploadlogo");
            Until(() => Find<Label>("logolabel").Text == "logo.png", "the logo picked");
            // No camera: told, and the form stays.
            var alerts = Platform.Shown.Count;
            MediaPicker.IsCaptureSupported = false;
            Platform.ActionSheetAnswer = "Camera";
            Tap("uploadlogo");
            // Only the alerts raised after the count taken above are searched.
            Until(() => Platform.Shown.Skip(alerts).OfType<Xamarin.Forms.Internals.AlertArguments>().Any(), "no camera told");
            MediaPicker.IsCaptureSupported = true;
            // Replaced by a PDF, the logo is the PDF's file.
            var pdfLogo = TempFile("logo.pdf", "logo as a pdf");
            // The Document choice picks from FilePicker.Result instead of the media picker.
            FilePicker.Result = new FileResult(pdfLogo);
            Platform.ActionSheetAnswer = "Document";
            Tap("uploadlogo");
            Until(() => Find<Label>("logolabel").Text == "logo.pdf", "the pdf logo picked");
            FilePicker.Result = new FileResult(cert);
            Platform.ActionSheetAnswer = "Document";
            Tap("enterpermitOrCertifacte");
            Until(() => Find<Label>("enterCertifacte").Text == "cert.pdf", "the certificate picked");
            Platform.ActionSheetAnswer = null;
            // Moves to the address and bank step of the form.
            Tap("nextButton");
            Pick(Descendants<Picker>(Top).Single(p => p.Title == "Country"), "Nigeria");
            Pick(Find<Picker>("selectbusinessAddressState"), "Lagos State");
            EntryBy("Street").Text = "Allen Avenue";
            EntryBy("House Number").Text = "12";
            Pick(Find<Picker>("selectbankName"), "Access Bank");
            EntryBy("Bank Account Name").Text = "Ada Obi";
            EntryBy("Bank Account Number").Text = "0123456789";
            Tap("completeButton");

            UntilOn<BusinessOwnerHomePage>();
            var repository = new BusinessOwnerRepository(Aws);
            var record = repository.FindByID(owner.Id).Result;
            // The folder is the lower-cased registered name, then /documents/; for example "Rides
            // ab12" gives "rides ab12/documents/".
            var folder = name.ToLower() + "/documents/";
            // Logo points at logo.pdf, since the last pick replaces the first, and NumberOfRiders
            // is the number 4 taken from the text "4".
            Assert.Equal((name, "Nigeria", "Lagos State", "Access Bank", "LIMITED LIABILITY = Ltd", 4, folder + "logo.pdf", email),
                (record.BusinessRegisteredName, record.Country, record.State, record.BankName, record.BusinessRegistrationType, record.NumberOfRiders, record.Logo, record.EmailAddress));
            Assert.Equal(File.ReadAllBytes(pdfLogo), repository.DownloadDocument(folder + "logo.pdf").Result);
            Assert.Equal(File.ReadAllBytes(cert), repository.DownloadDocument(folder + "cert.pdf").Result);
        }

        [Fact]
        public void LogInTellsAWrongPasswordThenTakesAnOwnerWithoutLogoToDetailsWithTheOwner()
        {
            var email = NewEmail();
            var id = CreateOwner(email, "owner-pass1", logo: null);

            var shown = UserDialogs.Shown.Count;
            LogIn(email, "not-the-password");
            // A wrong password raises this exact alert, and the test waits for it among the
            // dialogs shown after the count.
            Until(() => UserDialogs.Shown.Skip(shown).OfType<AlertConfig>().Any(a => a.Message == "Something went wrong, check email or password"), "the wrong password told");

            LogIn(email, "owner-pass1", started: true);

            // CreateOwner stored this owner's Logo as a single space, and such an owner is sent to
            // InformationPage, whose view model carries the owner's id.
            UntilOn<InformationPage>();
            var details = (InformationPageViewModel)Top.BindingContext;
            Assert.Equal(id, details.Id);
        }

        [Fact]
        public void ResetPasswordAsksTheSignInServiceForAKnownEmailAndGoesBack()
        {
            var email = NewEmail();
            // Only the sign-in account exists; no owner record is written.
            Platform.Auth.SignUpEmailAsync(email, "owner-pass1").Wait();
            Start();
            Tap("emailLoginButton");
            UntilOn<LoginEmailPage>();
            Tap(Descendants<Label>(Top).Single(l => l.Text == "Forgot Passord"));
            UntilOn<ResetPasswordPage>();

            // A mistyped email has no account: no reset, and the page stays.
            Find<Entry>("email").Text = "nobody-" + email;
            Tap(Descendants<Button>(Top).Single(b => b.Text == "Send Instructions"));
            Assert.IsType<ResetPasswordPage>(Top);
            // PasswordResets records the addresses the sign-in service was asked to reset.
            Assert.DoesNotContain("nobody-" + email, Platform.Auth.PasswordResets);

            Find<Entry>("email").Text = email;
            Tap(Descendants<Button>(Top).Single(b => b.Text == "Send Instructions"));

            // A known address is sent its reset, and the app goes back to the e-mail login page.
            UntilOn<LoginEmailPage>();
            Assert.Contains(email, Platform.Auth.PasswordResets);
        }

        [Fact]
        public void OwnerHomeMenuOpensEachPageDialsSupportAndLogsOut()
        {
            var email = NewEmail();
            CreateOwner(email, "owner-pass1", logo: TempFile("logo.png", "logo bytes"));
            LogIn(email, "owner-pass1");
            UntilOn<BusinessOwnerHomePage>();
            var home = Top;

            // Each menu label with the page it opens; Riders and Signup your Riders both open
            // RegisterRiders, and Earnings and View Earnings both open EarningsPage.
            var entries = new (string Label, Type Page)[]
            {
                ("Profile", typeof(ProfilePage)),
                ("Riders", typeof(RegisterRiders)),
                ("Earnings", typeof(EarningsPage)),
                ("Signup your Riders", typeof(RegisterRiders)),
                ("View Riders", typeof(ListOfRiders)),
                ("View Earnings", typeof(EarningsPage)),
            };
            foreach (var entry in entries)
            {
                Tap("menu");
                TapText(home, entry.Label);
                Until(() => Top.GetType() == entry.Page, "waiting for " + entry.Page.Name + " from " + entry.Label);
                // Popping without animation and waiting brings back home before the next entry,
                // and Assert.Same checks that it is the same page instance.
                Application.Current.MainPage.Navigation.PopAsync(false).Wait();
                Assert.Same(home, Top);
            }

            var dialed = PhoneDialer.Dialed.Count;
            Tap("menu");
            TapText(home, "Help/Support");
            // Only the numbers dialed after the count are looked at, and exactly one call is
            // expected.
            Assert.Equal("+2341234567890", PhoneDialer.Dialed.Skip(dialed).Single());

            Tap("menu");
            TapText(home, "Logout");
            UntilOn<LoginPage>();
            // Logout ends the session with the sign-in service as well as going back to LoginPage.
            Assert.False(Platform.Auth.IsSignedin());
        }

        /// <summary>
        /// Signs up through SignUpEmail and the VerifyOtp popup with the code the e-mail carried;
        /// ends on InformationPage and answers the owner it was given.
        /// </summary>
        static BusinessOwners SignUp(string email, string password, bool wrongCodeFirst)
        {
            FillSignUp(email, password);
            Tap("signUpButton");

            VerifyOtp popup = null;
            Until(() => (popup = Popup.Open.OfType<VerifyOtp>().LastOrDefault()) != null, "the VerifyOtp popup");
            var code = MailedCode(email);
            var entry = popup.FindByName<Entry>("entryBx");
            if (wrongCodeFirst)
            {
                var shown = Platform.Shown.Count;
                // A code sure to differ from the real one: 0000, or 1111 when the real code is
                // 0000.
                entry.Text = code == "0000" ? "1111" : "0000";
                // Raises the entry's Completed event, as pressing return would.
                entry.SendCompleted();
                Until(() => Platform.Shown.Skip(shown).OfType<Xamarin.Forms.Internals.AlertArguments>().Any(a => a.Message == "wrong OTP entered, try again"), "the wrong code refused");
                // After a wrong code the popup stays open and no owner record is written.
                Assert.Contains(popup, Popup.Open);
                Assert.Equal(0, OwnersWithEmail(email));
            }

            entry.Text = code;
            entry.SendCompleted();

            UntilOn<InformationPage>();
            var details = (InformationPageViewModel)Top.BindingContext;
            Assert.False(string.IsNullOrEmpty(details.Id));
            // Only Id and EmailAddress are filled in on the returned owner.
            return new BusinessOwners { Id = details.Id, EmailAddress = email };
        }

        /// <summary>
        /// Opens SignUpEmail and fills it, the email last.
        /// </summary>
        static SignUpEmailViewModel FillSignUp(string email, string password)
        {
            // A phone code asked for by an earlier test of this process would stand in the way.
            App.VerifyPhoneNumUpdate = null;
            // App.VerifyPhoneNumUpdate must be cleared before Start.
            Start();
            Tap("registerButton");
            UntilOn<SignUpEmail>();
            EntryBy("First Name : ").Text = "Ada";
            EntryBy("Last Name : ").Text = "Obi";
            EntryBy("Phone : ").Text = "08012345678";
            EntryBy("Password : ").Text = password;
            EntryBy("Brand Name : ").Text = "Ada's Rides";
            EntryBy("Email : ").Text = email;
            // The view model is returned so that callers can watch its phone verification.
            return (SignUpEmailViewModel)Top.BindingContext;
        }

        /// <summary>
        /// Skips the sign-up screens: registers the account with the sign-in service, writes the
        /// owner record under the same id, and returns that id.
        /// </summary>
        static string CreateOwner(string email, string password, string logo)
        {
            var id = Platform.Auth.SignUpEmailAsync(email, password).Result;
            var name = "Rides " + Guid.NewGuid().ToString("N");
            var owner = new BusinessOwners
            {
                Id = id, FirstName = "Ada", LastName = "Obi", FullName = "Ada Obi", EmailAddress = email, BrandName = "Ada's Rides",
                UserType = UserTypes.BusinessOwners, BusinessRegisteredName = name, Logo = " "
            };
            var repository = new BusinessOwnerRepository(Aws);
            if (logo != null)
            {
                // Uploaded into the lower-cased name's folder before Logo is set to that key, so
                // the record is written already pointing at the file.
                repository.UploadDocuments(owner, new[] { logo }).Wait();
                owner.Logo = name.ToLower() + "/documents/" + Path.GetFileName(logo);
            }

            repository.CreateAsync(owner).Wait();
            return id;
        }

        /// <summary>
        /// The OTP in the verification e-mail the SendGrid stand-in received for this address.
        /// </summary>
        static string MailedCode(string email)
        {
            // Until retries the search until a code is found.
            string code = null;
            Until(() =>
            {
                // The requests recorded at the mail-send endpoint of the SendGrid API.
                foreach (var request in Requests("SENDGRID_HOST", "/v3/mail/send"))
                {
                    // Each recorded body is a JSON string, so it is parsed a second time to reach
                    // the mail itself.
                    var mail = JsonDocument.Parse(request.GetProperty("body").GetString()).RootElement;
                    // Only the first recipient of the first personalization is compared with the
                    // address.
                    if (mail.GetProperty("personalizations")[0].GetProperty("to")[0].GetProperty("email").GetString() == email)
                    {
                        var text = mail.GetProperty("content")[0].GetProperty("value").GetString();
                        // A later matching mail overwrites the code, so the last one seen wins.
                        code = Regex.Match(text, @"Your OTP is\s+(\d{4})").Groups[1].Value;
                    }
                }

                return !string.IsNullOrEmpty(code);
            }, "the verification e-mail");
            return code;
        }

        static int OwnersWithEmail(string email)
        {
            // A scan filtered on EmailAddress counts records without knowing their key.
            var scan = Aws.GetAmazonDynamoDBClient().ScanAsync(new ScanRequest
            {
                TableName = "User",
                FilterExpression = "EmailAddress = :email",
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { [":email"] = new AttributeValue(email) }
            }).Result;
            return scan.Items.Count;
        }

        /// <summary>
        /// Taps a text where a finger would: on the first view holding it that answers a tap.
        /// </summary>
        static void TapText(Page page, string text)
        {
            // Walks up from the label through its parents to the nearest view with a
            // TapGestureRecognizer, and taps there.
            Element view = Descendants<Label>(page).Single(l => l.Text == text);
            while (!((View)view).GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                view = view.Parent;
            }

            Tap((View)view);
        }

        /// <summary>
        /// A unique address, so that no earlier account or record matches it.
        /// </summary>
        static string NewEmail() => "owner-" + Guid.NewGuid().ToString("N") + "@shop.test";
    }
}
