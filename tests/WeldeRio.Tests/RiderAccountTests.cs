/*
 * Drives the rider app through AppDriver to exercise three pages of the rider menu: transport
 * registration, the profile and general settings. Each test creates its own rider with NewRider,
 * logs in with the shared Password, opens a menu entry and waits for the page by its type. Results
 * are checked from outside the UI: records are re-read through the static Riders repository,
 * uploaded documents are downloaded and compared byte for byte, dialogs are read from
 * Platform.Shown and SMS sends from Requests. Waits go through Until with a description, because
 * the page's work finishes asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IxmeNex.Repository.AWS;
using IxmeNex.Repository.FirebaseRealTime;
using IxteNex.RealtimeDataModel;
using IxteNex.Users;
using WeldeRio.Host;
using WeldeRio.ViewModel;
using WeldeRio.Views;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static WeldeRio.Tests.AppDriver;
using StartPage = WeldeRio.Views.Start;

namespace WeldeRio.Tests
{
    /// <summary>
    /// A rider logs in and uses the pages of the rider's menu (J15-J18).
    /// </summary>
    public class RiderAccountTests
    {
        /// <summary>
        /// NewRider signs every rider up with this password, and the profile test signs in with it
        /// to show that a refused password change kept it.
        /// </summary>
        const string Password = "rider-pass-1";

        /// <summary>
        /// One repository serves the whole class, both to seed riders and to re-read their records
        /// after the pages save.
        /// </summary>
        static readonly RiderRepository Riders = new RiderRepository(new AWSConfiguration());

        [Fact]
        public void TransportRegistrationSendsThePhotosToS3AndTheFieldsToTheRidersRecord()
        {
            var (id, email) = NewRider();
            LogIn(email);
            OpenMenuEntry("Transport Registration");
            UntilOn<TransportRegistration>();
            var page = Top;

            // The entries are taken by position: the first holds the registration number and the
            // second the driver's licence, as the record checks further down confirm.
            var entries = Descendants<Entry>(page).ToList();
            entries[0].Text = "LND-123-AB";
            entries[1].Text = "DL-98765";
            var fuel = Find<Picker>("selectedFuelType");
            fuel.SelectedIndex = 1;
            Find<DatePicker>("dateOfManufacture").Date = new DateTime(2019, 5, 14);
            Find<DatePicker>("dateOfRegistration").Date = new DateTime(2020, 1, 2);
            // Comparing the exact type leaves out subclasses of Image, so only plain images count;
            // the first three are tapped in order for the car, licence front and licence back
            // photos.
            var images = Descendants<Image>(page).Where(i => i.GetType() == typeof(Image)).ToList();
            // Each photo gets distinct text content, so the byte comparisons after saving can tell
            // which upload went to which record field.
            var photos = new[] { "car", "front", "back" }.Select(name => TempFile(name + ".jpg", name + " photo")).ToList();
            for (var i = 0; i < 3; i++)
            {
                // The picker result is set before each tap, so the page receives that file; the
                // wait then needs the image's Source to be filled.
                MediaPicker.Result = new FileResult(photos[i]);
                Tap(images[i]);
                var image = images[i];
                Until(() => image.Source != null, "photo " + i + " shown");
            }

            // The car's photo gone before saving: told, and the busy overlay goes.
            File.Delete(photos[0]);
            // Earlier dialogs are cleared, so only an alert raised by this save can satisfy the
            // wait.
            Platform.Shown.Clear();
            Tap("updateButton");
            Until(() => Platform.Shown.OfType<AlertArguments>().Any(a => a.Message == "Transport details not saved, try again"), "the failure told");
            // The page must stay on top after the failed save rather than navigate away.
            Assert.Same(page, Top);
            // The file is rewritten with the same text, so the retry uploads exactly the bytes
            // compared against the car photo below.
            File.WriteAllText(photos[0], "car photo");

            Tap("updateButton");

            // The wait polls the stored record until the registration number lands, because the
            // save continues after the tap returns.
            Until(() => Riders.FindByID(id).Result.TransportRegisterationNumber == "LND-123-AB", "the rider's record updated");
            var rider = Riders.FindByID(id).Result;
            // The fuel type is stored as the picker item's text rather than its index, the
            // manufacture date as a year-month string ("Y") and the registration date as a short
            // date ("d"), both in the current culture.
            Assert.Equal(("DL-98765", fuel.Items[1], new DateTime(2019, 5, 14).ToString("Y"), new DateTime(2020, 1, 2).ToString("d")),
                (rider.DriversLicense, rider.FuelType, rider.YearOfManufacture, rider.DateOfRegistration));
            // Each photo is fetched by the key the record stores, so the check covers both the
            // upload and the key written to the record.
            Assert.Equal(File.ReadAllBytes(photos[0]), Riders.DownloadDocument(rider.VehicleImage).Result);
            Assert.Equal(File.ReadAllBytes(photos[1]), Riders.DownloadDocument(rider.DriversLicenseFrontImage).Result);
            Assert.Equal(File.ReadAllBytes(photos[2]), Riders.DownloadDocument(rider.DriversLicenseBackImage).Result);
        }

        [Fact]
        public void RiderProfileUpdatesEmailPasswordNameAndAPhoneConfirmedByTheSmsCode()
        {
            var (id, email) = NewRider();
            LogIn(email);
            OpenMenuEntry("Profile");
            UntilOn<RiderProfilePage>();
            var page = Top;
            // The view model is read directly; an empty Text, together with the new value, marks
            // each edit as finished.
            var profile = (RiderProfilePageViewModel)page.BindingContext;

            // A fresh address per run avoids clashing with accounts from earlier runs in the
            // sign-in service.
            var newEmail = "moved-" + Guid.NewGuid().ToString("N") + "@mail.example";
            EditProfileRow("Email", newEmail);
            Until(() => profile.Text == "" && profile.Email == newEmail, "the email shown");
            Assert.Equal(newEmail, Riders.FindByID(id).Result.EmailAddress);
            // A non-empty result from signing in with the new email and the old password shows the
            // sign-in account moved too, not only the record.
            Assert.NotEqual("", Platform.Auth.LoginEmailAsync(newEmail, Password).Result);

            // Too short: refused, and the old password still signs in.
            Platform.Shown.Clear();
            // "short" has five characters and is expected to be refused with the "Password not
            // updated" alert.
            EditProfileRow("Password", "short");
            Until(() => Platform.Shown.OfType<AlertArguments>().Any(a => a.Message == "Password not updated"), "the short password refused");
            Assert.NotEqual("", Platform.Auth.LoginEmailAsync(newEmail, Password).Result);
            EditProfileRow("Password", "longer-pass-2");
            Until(() => profile.Text == "", "the new password sent");
            Assert.NotEqual("", Platform.Auth.LoginEmailAsync(newEmail, "longer-pass-2").Result);
            // The sign-in service keeps the password, the record none.
            Assert.True(string.IsNullOrEmpty(Riders.FindByID(id).Result.Password));

            EditProfileRow("Name", "Ada Obi");
            Until(() => profile.Text == "" && profile.Name == "Ada Obi", "the name shown");
            Assert.Equal("Ada Obi", Riders.FindByID(id).Result.FullName);

            // The SMS account is the one the settings name.
            var account = "AC" + Guid.NewGuid().ToString("N");
            // The account id is random, so the request path check below can only match if the send
            // used this setting; it is cleared again as soon as the code popup opens.
            Environment.SetEnvironmentVariable("TWILIO_ACCOUNT_SID", account);
            EditProfileRow("Phone Number", "08031112222");
            Until(() => Popup.Open.OfType<VerifyOtp>().Any(), "the code asked for");
            Environment.SetEnvironmentVariable("TWILIO_ACCOUNT_SID", null);
            // The number is entered in local form with a leading zero, and the SMS is addressed to
            // the +234 form of it.
            var sms = Sms("+2348031112222");
            Assert.Contains(Requests("TWILIO_BASE_URL", "/Accounts/" + account + "/"), r => r.GetProperty("body").GetString() == sms);
            // The captured body has plus signs between the words, so the pattern matches them
            // literally and takes the four digits after them.
            var code = Regex.Match(sms, @"Code\+is\+(\d{4})").Groups[1].Value;
            var otp = Popup.Open.OfType<VerifyOtp>().Last();
            var entry = otp.FindByName<Entry>("entryBx");
            Platform.Shown.Clear();
            // This always picks a code that differs from the real one: 1111 when the real code is
            // 0000, otherwise 0000.
            entry.Text = code == "0000" ? "1111" : "0000";
            // SendCompleted raises the entry's Completed event, which is what submits the code.
            entry.SendCompleted();
            Until(() => Platform.Shown.OfType<AlertArguments>().Any(a => a.Message == "wrong OTP entered, try again"), "a wrong code told");
            entry.Text = code;
            entry.SendCompleted();
            Until(() => profile.Text == "" && profile.PhoneNumber == "08031112222", "the phone shown");
            var stored = Riders.FindByID(id).Result;
            // The record keeps its rider UserType after the phone update.
            Assert.Equal(("08031112222", UserTypes.Riders), (stored.PhoneNumber, stored.UserType));

            // Opened again, the profile shows the new email, name and phone.
            Tap("goback");
            UntilOn<StartPage>();
            OpenMenuEntry("Profile");
            UntilOn<RiderProfilePage>();
            var shown = (RiderProfilePageViewModel)Top.BindingContext;
            Assert.Equal((newEmail, "Ada Obi", "08031112222"), (shown.Email, shown.Name, shown.PhoneNumber));
        }

        [Fact]
        public void GeneralSettingsSwitchesReachTheirCommands()
        {
            var (_, email) = NewRider();
            LogIn(email);
            OpenMenuEntry("Settings");
            UntilOn<GeneralSettingsPage>();
            var settings = (GeneralSettingsPageViewModel)Top.BindingContext;
            var switches = Descendants<Switch>(Top).ToList();

            // The first switch is bound to SwitchValue, which holds the toggled state as the
            // string "True".
            switches[0].IsToggled = true;
            Assert.Equal("True", settings.SwitchValue);

            // Clearing the cache empties the pages kept behind this one.
            switches[1].IsToggled = true;
            // Single requires exactly one page on the navigation stack, the current one.
            Assert.Single(Application.Current.MainPage.Navigation.NavigationStack);
        }

        /// <summary>
        /// The rider's sign-in account and record, as an owner registering a rider leaves them.
        /// </summary>
        static (string Id, string Email) NewRider()
        {
            // Guid-based addresses keep each rider's sign-in account unique across tests.
            var email = "rider-" + Guid.NewGuid().ToString("N") + "@mail.example";
            // The id returned by sign-up becomes the record's Id, so FindByID and the logged-in
            // user refer to the same rider.
            var id = Platform.Auth.SignUpEmailAsync(email, Password).Result;
            Riders.CreateAsync(new Rider
            {
                Id = id, FirstName = "Tunde", LastName = "Bello", FullName = "Tunde Bello", EmailAddress = email,
                PhoneNumber = "08030000000", UserType = UserTypes.Riders, Owner = "Swift Wheels " + Guid.NewGuid().ToString("N").Substring(0, 8), OwnerId = Guid.NewGuid().ToString("N"),
                TransportType = "Car", TransportColor = "Red", CreationDateTime = DateTimeOffset.UtcNow
            }).Wait();
            // Both CreateAsync and SignUpEmailAsync are waited on synchronously, so the rider
            // exists before the caller logs in.
            return (id, email);
        }

        static void LogIn(string email)
        {
            // App.OrderNum is static and is reset before each login, so a value left by an earlier
            // test does not carry over.
            App.OrderNum = null;
            AppDriver.LogIn(email, Password);
            UntilOn<StartPage>();
        }

        static void OpenMenuEntry(string text)
        {
            Tap("menu");
            // First throws when no menu button has the text, which fails the test at the menu
            // step.
            Tap(Descendants<Button>(Top).First(b => b.Text == text));
        }
    }
}
