/*
 * Covers an owner's rider, earnings and profile screens. OwnerAtHome writes an owner with a logo,
 * logs in and lands on the home page. Each test then opens a screen from the menu with Open,
 * drives it, and checks the owner's rider list, the rider record, the earnings view model or the
 * profile against the stores and the sign-in service. FillRiderForm picks the photo first and
 * types the e-mail last before tapping create, so a retry only needs a new e-mail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxmeNex.Repository.AWS;
using IxmeNex.Repository.FirebaseRealTime;
using IxteNex.Monies;
using IxteNex.RealtimeDataModel;
using IxteNex.Users;
using WeldeRio.Host;
using WeldeRio.ViewModel;
using WeldeRio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static WeldeRio.Tests.AppDriver;

namespace WeldeRio.Tests
{
    /// <summary>
    /// Business-owner jobs J6-J9: register a rider, list riders, earnings, profile.
    /// </summary>
    public class OwnerRidersTests
    {
        static readonly AWSConfiguration Aws = new AWSConfiguration();

        [Fact]
        public void RegisterRiderRefusesATakenEmailThenCreatesTheRiderWithPhotoAndJoinsTheOwnersList()
        {
            var (ownerId, ownerEmail, name) = OwnerAtHome();
            Open("Riders");
            UntilOn<RegisterRiders>();
            var photo = TempFile("rider.jpg", "rider photo");
            // Held so that the picked photo can be read back from it after the failed tries.
            var form = (RegisterRidersViewModel)Top.BindingContext;

            // No camera: told, and the form stays.
            var shown = Platform.Shown.Count;
            MediaPicker.IsCaptureSupported = false;
            Platform.ActionSheetAnswer = "Camera";
            Tap(Descendants<Label>(Top).Single(l => l.Text == "Upload Passport Photo"));
            Until(() => Platform.Shown.Skip(shown).OfType<AlertArguments>().Any(a => a.Message == "Enter BusinessRegistered Name"), "no camera told");
            MediaPicker.IsCaptureSupported = true;

            // The owner's own email is taken: told, and no rider joins the list.
            shown = Platform.Shown.Count;
            // This e-mail already has a sign-in account: the owner's own.
            FillRiderForm(ownerEmail, photo);
            Until(() => Platform.Shown.Skip(shown).OfType<AlertArguments>().Any(a => a.Message == "Something went wrong, try again"), "the taken email told");
            Assert.IsType<RegisterRiders>(Top);
            // For an owner whose rider list was never written, FindByID still answers an object,
            // with a null RiderDetailsList.
            Assert.Null(new BusinessOwnerRidersRepository(Aws).FindByID(ownerId).Result.RiderDetailsList);
            // The photo shows on the form and as the rider's picture alike.
            Assert.Equal(File.ReadAllBytes(photo), Bytes(form.RiderPhoto));
            // The same picked bytes must come out of the form's image and out of
            // App.RiderProfilePhoto.
            Assert.Equal(File.ReadAllBytes(photo), Bytes(App.RiderProfilePhoto));

            // The sign-in service refuses a blank password: told, and the form stays.
            shown = Platform.Shown.Count;
            EntryBy("Rider's Password").Text = "";
            Tap("createRiderButton");
            // The refusal shows an alert titled Error.
            Until(() => Platform.Shown.Skip(shown).OfType<AlertArguments>().Any(a => a.Title == "Error"), "the refusal told");
            Assert.IsType<RegisterRiders>(Top);
            EntryBy("Rider's Password").Text = "rider-pass1";

            // The photo gone once the account is made: told that something went wrong, not that
            // the email is taken.
            shown = Platform.Shown.Count;
            // The file is deleted after it was picked, so the photo upload fails once the rider's
            // account has been made.
            File.Delete(photo);
            EntryBy("Rider's Email").Text = "rider-" + Guid.NewGuid().ToString("N") + "@shop.test";
            Tap("createRiderButton");
            Until(() => Platform.Shown.Skip(shown).OfType<AlertArguments>().Any(), "the failure told");
            // Exactly one alert is raised, and it is the general one.
            Assert.Equal("Something went wrong, try again", Platform.Shown.Skip(shown).OfType<AlertArguments>().Single().Message);
            // The photo is written back for the next, successful try.
            File.WriteAllText(photo, "rider photo");

            var riderEmail = "rider-" + Guid.NewGuid().ToString("N") + "@shop.test";
            EntryBy("Rider's Email").Text = riderEmail;
            Tap("createRiderButton");

            UntilOn<BusinessOwnerHomePage>();
            // After the failed tries, a single rider is listed.
            var listed = Assert.Single(new BusinessOwnerRidersRepository(Aws).FindByID(ownerId).Result.RiderDetailsList);
            Assert.Equal(("Bola", "Ade", "08098765432"), (listed.RiderFirstName, listed.RiderLastName, listed.RiderPhone));
            var riders = new RiderRepository(Aws);
            var rider = riders.FindByID(listed.RiderId).Result;
            // The rider record carries the owner's id and registered name, and the form's
            // transport type and colour.
            Assert.Equal(("Bola Ade", riderEmail, ownerId, name, UserTypes.Riders, "Car", "Red"),
                (rider.FullName, rider.EmailAddress, rider.OwnerId, rider.Owner, rider.UserType, rider.TransportType, rider.TransportColor));
            // The rider photo is stored in the owner's folder: the lower-cased registered name,
            // then /documents/, then the file name.
            Assert.Equal(name.ToLower() + "/documents/rider.jpg", rider.ProfilePhoto);
            Assert.Equal(listed.RiderPhoto, rider.ProfilePhoto);
            Assert.Equal(File.ReadAllBytes(photo), riders.DownloadDocument(rider.ProfilePhoto).Result);
            // A realtime record is created under the rider's id as well.
            Assert.NotNull(new RiderRealtimeRepository().GetAsync(new RiderRealtimeData { Id = rider.Id }, rider.Id).Result);
            Assert.Equal(rider.Id, Platform.Auth.LoginEmailAsync(riderEmail, "rider-pass1").Result);

            // A second rider joins the list after the first, each listed once.
            Open("Riders");
            UntilOn<RegisterRiders>();
            var secondEmail = "rider-" + Guid.NewGuid().ToString("N") + "@shop.test";
            FillRiderForm(secondEmail, TempFile("second.jpg", "second photo"));
            UntilOn<BusinessOwnerHomePage>();
            // The second rider is listed after the first, each once, and their ids are the ones
            // that log in.
            Assert.Equal(new[] { rider.Id, Platform.Auth.LoginEmailAsync(secondEmail, "rider-pass1").Result },
                new BusinessOwnerRidersRepository(Aws).FindByID(ownerId).Result.RiderDetailsList.Select(r => r.RiderId));
        }

        [Fact]
        public void ListOfRidersShowsTheOwnersRidersWithTheirPhotos()
        {
            var (ownerId, _, name) = OwnerAtHome();
            // The key under which the upload below stores the photo.
            var photoKey = name.ToLower() + "/documents/bola.jpg";
            var photo = TempFile("bola.jpg", "bola's photo");
            // Uploaded through a Rider whose Owner is the registered name, so the file lands in
            // that name's lower-cased folder.
            new RiderRepository(Aws).UploadDocuments(new Rider { Owner = name }, new[] { photo }).Wait();
            new BusinessOwnerRidersRepository(Aws).CreateAsync(new BusinessOwnerDrivers
            {
                Id = ownerId,
                RiderDetailsList = new List<RiderDetails>
                {
                    new RiderDetails { RiderId = "r1", RiderFirstName = "Bola", RiderLastName = "Ade", RiderPhone = "0801", RiderPhoto = photoKey, RiderActive = "Yes" },
                    new RiderDetails { RiderId = "r2", RiderFirstName = "Kemi", RiderLastName = "Ola", RiderPhone = "0802", RiderPhoto = photoKey + ".missing", RiderActive = "No" }
                }
            }).Wait();

            // The card's label sits in the tappable card.
            Tap((View)Descendants<Label>(Top).Single(l => l.Text == "View Riders").Parent);
            UntilOn<ListOfRiders>();
            var list = (ListOfRidersViewmodel)Top.BindingContext;
            // Busy until the photos are in; a photo that can't be had ends the list there.
            Until(() => list.RiderList.Count > 0 && !list.IsBusy, "the riders listed");

            // Bola comes first and is the only rider shown; Kemi's missing photo keeps her out.
            var shown = Assert.Single(list.RiderList);
            Assert.Equal(("Bola", "Ade", "0801"), (shown.RiderFirstName, shown.RiderLastName, shown.RiderPhone));
            Assert.Equal(File.ReadAllBytes(photo), Bytes(shown.RiderPhoto));
        }

        [Fact]
        public void EarningsPageShowsTheOwnersEarningsAndTheirTotal()
        {
            var (ownerId, _, name) = OwnerAtHome();
            // Keyed by the owner's id, so the page looks it up by that id.
            new EarningsRepository(Aws).CreateAsync(new Earnings
            {
                Id = ownerId, OwnerId = ownerId, BusinessRegisteredName = name,
                EarningDetailsList = new List<EarningDetails>
                {
                    new EarningDetails { Earning = "1500", DateEarned = "12/05/2024 10:30 AM" },
                    new EarningDetails { Earning = "750.50", DateEarned = "13/05/2024 09:15 PM" }
                }
            }).Wait();

            Open("Earnings");
            UntilOn<EarningsPage>();
            var earnings = (EarningsViewModel)Top.BindingContext;
            // TotalPrice stays null until the earnings have loaded.
            Until(() => earnings.TotalPrice != null, "the total");

            Assert.Equal(new[] { "1500", "750.50" }, earnings.EarningsList.Select(e => e.Earning));
            // "12/05/2024 10:30 AM" is shown as "12/05/2024 \n 10:30": the date, a line break,
            // then the time without AM or PM.
            Assert.Equal("12/05/2024 \n 10:30", earnings.EarningsList[0].DateEarned);
            // 1500 plus 750.50 is 2250.50, shown with a leading space.
            Assert.Equal(" 2250.50", earnings.TotalPrice);
        }

        [Fact]
        public void ProfileRefusesAShortPasswordThenUpdatesEmailPasswordPhoneAndName()
        {
            var (ownerId, email, _) = OwnerAtHome();
            Open("Profile");
            UntilOn<ProfilePage>();
            var profile = (ProfilePageViewModel)Top.BindingContext;
            // Email and PhoneNumber are filled in from the record written by OwnerAtHome.
            Assert.Equal((email, "08012345678"), (profile.Email, profile.PhoneNumber));

            // Too short: refused, and the sign-in password stays; a short phone is refused too.
            EditProfileRow("Password", "short");
            // The old password still signs in after the short one is refused.
            Assert.Equal(ownerId, Platform.Auth.LoginEmailAsync(email, "owner-pass1").Result);
            EditProfileRow("Phone Number", "0801");

            EditProfileRow("Password", "new-owner-pass2");
            // Waits until the page's Text is empty again and the new password signs in.
            Until(() => profile.Text == "" && Platform.Auth.LoginEmailAsync(email, "new-owner-pass2").Result == ownerId, "the new password signing in");
            // The sign-in service keeps the password, the record none.
            Assert.True(string.IsNullOrEmpty(Owner(ownerId).Password));
            var newEmail = "new-" + email;
            EditProfileRow("Email", newEmail);
            Until(() => profile.Text == "" && profile.Email == newEmail, "the email shown");
            // The four-digit phone number was refused: both the page and the record still show the
            // original number.
            Assert.Equal(("08012345678", "08012345678"), (profile.PhoneNumber, Owner(ownerId).PhoneNumber));
            EditProfileRow("Phone Number", "08011112222");
            Until(() => profile.Text == "" && profile.PhoneNumber == "08011112222", "the phone shown");
            var newName = "Renamed " + Guid.NewGuid().ToString("N");
            EditProfileRow("Name", newName);
            Until(() => profile.Text == "" && profile.Name == newName, "the name shown");

            // Each update writes only its own field: the rest of the record stays.
            var stored = Owner(ownerId);
            // NumberOfRiders and WebLink, written by OwnerAtHome, are still in place after the
            // four edits.
            Assert.Equal((newEmail, "08011112222", newName, UserTypes.BusinessOwners, 2, "https://rides.test"),
                (stored.EmailAddress, stored.PhoneNumber, stored.BusinessRegisteredName, stored.UserType, stored.NumberOfRiders, stored.WebLink));
            // The new e-mail and the new password sign in to the same id.
            Assert.Equal(ownerId, Platform.Auth.LoginEmailAsync(newEmail, "new-owner-pass2").Result);
        }

        /// <summary>
        /// Creates an owner with a logo and logs in as a person would; ends on the owner's home.
        /// </summary>
        static (string Id, string Email, string Name) OwnerAtHome()
        {
            var email = "owner-" + Guid.NewGuid().ToString("N") + "@shop.test";
            var id = Platform.Auth.SignUpEmailAsync(email, "owner-pass1").Result;
            var name = "Rides " + Guid.NewGuid().ToString("N");
            var logo = TempFile("logo.png", "logo bytes");
            var owner = new BusinessOwners
            {
                Id = id, FirstName = "Ada", LastName = "Obi", FullName = "Ada Obi", EmailAddress = email,
                PhoneNumber = "08012345678", BrandName = "Ada's Rides", UserType = UserTypes.BusinessOwners, BusinessRegisteredName = name,
                BusinessPhoneNumber = "08012345678", NumberOfRiders = 2, BusinessRegistrationType = "LIMITED LIABILITY = Ltd", WebLink = "https://rides.test"
            };
            var repository = new BusinessOwnerRepository(Aws);
            repository.UploadDocuments(owner, new[] { logo }).Wait();
            // Logo is set to the uploaded file's key before the record is written, so the owner
            // has a logo and is sent to home rather than to details.
            owner.Logo = name.ToLower() + "/documents/logo.png";
            repository.CreateAsync(owner).Wait();

            LogIn(email, "owner-pass1");
            UntilOn<BusinessOwnerHomePage>();
            return (id, email, name);
        }

        /// <summary>
        /// Fills RegisterRiders as an owner does, picking the photo from the gallery, and taps create.
        /// </summary>
        static void FillRiderForm(string email, string photo)
        {
            var form = (RegisterRidersViewModel)Top.BindingContext;
            MediaPicker.Result = new FileResult(photo);
            Platform.ActionSheetAnswer = "Gallery";
            Tap(Descendants<Label>(Top).Single(l => l.Text == "Upload Passport Photo"));
            // FolderPathRiderPhoto is set once the picked photo has been taken in.
            Until(() => form.FolderPathRiderPhoto != null, "the photo picked");
            // Cleared so that a later tap on the photo gets no ready answer.
            Platform.ActionSheetAnswer = null;

            EntryBy("Rider's Full Name").Text = "Bola Ade";
            EntryBy("Rider's Phone Number").Text = "08098765432";
            EntryBy("Rider's Password").Text = "rider-pass1";
            Pick(Find<Picker>("selectedTransportType"), "Car");
            // Any brand will do, so the first one offered is taken.
            Pick(Find<Picker>("selectVehicleBrand"), Find<Picker>("selectVehicleBrand").Items[0]);
            Pick(Find<Picker>("selectTransportColor"), "Red");
            // The e-mail is typed last, so a retry can change it and tap create again.
            EntryBy("Rider's Email").Text = email;
            Tap("createRiderButton");
        }

        static void Open(string menuEntry)
        {
            Tap("menu");
            // Taps the menu label itself; TapText is defined only in OwnerAccountTests.
            Tap(Descendants<Label>(Top).Single(l => l.Text == menuEntry));
        }

        static BusinessOwners Owner(string id) => new BusinessOwnerRepository(Aws).FindByID(id).Result;

        static byte[] Bytes(ImageSource image)
        {
            // The cast fails for any image source that is not a StreamImageSource; the stream is
            // opened with no cancellation token and copied whole.
            using var stream = ((StreamImageSource)image).Stream(default).Result;
            using var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            return bytes.ToArray();
        }
    }
}
