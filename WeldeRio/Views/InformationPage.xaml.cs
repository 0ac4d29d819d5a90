/*
 * Code-behind for a business-details form: it resolves its view model through the locator and
 * reacts to the view model's validation errors by recoloring two entry fields. Certificate and
 * logo uploads each offer camera, gallery or PDF sources. The chosen file's name goes into the
 * view model (Cert or LogoDoc), its full path into static App properties, and the row's labels
 * switch from an Upload prompt to the file name with a Replace link. Picker handlers copy the
 * selected text into the view model. A second details panel slides in on demand, and the back tap
 * closes it before leaving the page.
 */
using WeldeRio.Services;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationPage : ContentPage
    {
        /// <summary>
        /// Computed on every access from BindingContext; it is null whenever the binding context is
        /// not an InformationPageViewModel.
        /// </summary>
        InformationPageViewModel _viewModel => BindingContext as InformationPageViewModel;
        FileResult pickResult;
        bool IsOpenTwo = false;
        /// <summary>
        /// FileName holds the last certificate name and FileLogo the last logo name; every source
        /// handler of a group overwrites the same field.
        /// </summary>
        string folderPath, FileName, FileLogo;
        public InformationPage()
        {
            InitializeComponent();

            // Subscribed before the view model is assigned on the next line, so that assignment
            // raises BindingContextChanged and hooks up the error listener.
            BindingContextChanged += Page_BindingContextChanged;
            BindingContext = ViewModelLocator.Resolve<InformationPageViewModel>();
            // Initial prompt state; the pick handlers switch these labels to the file name and a
            // Replace link, and their catch blocks restore these exact values.
            enterpermitOrCertifacte.Text = "Upload";
            enterpermitOrCertifacte.TextColor = Color.FromHex("#3B5998");
            enterCertifacte.Text = "Comapny/Business Name Certificate";
            uploadlogo.Text = "Upload";
            uploadlogo.TextColor = Color.FromHex("#3B5998");
            logolabel.Text = "Comapny Logo";
        }

        void ConnectivityChangedHandler(object sender, ConnectivityChangedEventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                DisplayAlert("Internet Connection Error", "Please Connect to internet first", "ok");
           }
        }

        void Page_BindingContextChanged(System.Object sender, System.EventArgs e)
        {
            // Each binding-context change adds one more subscription on the current view model;
            // none is removed here.
            _viewModel.ErrorsChanged += ViewModel_ErrorsChanged;
        }

        void ViewModel_ErrorsChanged(System.Object sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            // GetErrors is cast to List<string>, so a null result or any other collection type
            // counts as no error. For example, a list holding one message gives true and paints
            // the label and border red, while an empty list gives false and restores black.
            var hasErrors = (_viewModel.GetErrors(e.PropertyName) as List<string>)?.Any() ?? false;

            // Only these two properties have on-screen feedback; errors on any other property
            // change nothing here.
            switch (e.PropertyName)
            {
                case "BusinessRegisteredName":
                    enterBusinessRegisteredName.TextColor = hasErrors ? Color.Red : Color.Black;
                    businessRegisteredName.BorderColor = hasErrors ? Color.Red : Color.Black;
                    break;
                case "BusinessRegistrationNumber":
                    enterBusinessRegisteredNumber.TextColor = hasErrors ? Color.Red : Color.Black;
                    businessRegisteredNumber.BorderColor = hasErrors ? Color.Red : Color.Black;
                    break;
          
            }
        }

        void OpenBusinessDetailsPageTwo()
        {
            // The grid is shown first so the panel is visible while it slides.
            BusinessDetailsGrid2.IsVisible = true;
            const uint duration = 800;

            void animation(double input)
            {
                BusinessDetailsView2.TranslationX = input;
            }

            // Slides the panel's TranslationX from 800 to 0 over 800 ms, calling the callback
            // about every 16 ms with eased values; at the halfway time CubicInOut gives 0.5,
            // putting the panel at 400.
            BusinessDetailsView2.Animate("anim", animation, 800, 0, rate: 16, length: duration, easing: Easing.CubicInOut);
        }

        void CloseBusinessDetailsPageTwo()
        {
            const uint duration = 800;

            void animation(double input)
            {
                BusinessDetailsView2.TranslationX = input;
            }

            BusinessDetailsView2.Animate("anim", animation, 800, 0, rate: 16, length: duration, easing: Easing.CubicInOut);
            BusinessDetailsGrid2.IsVisible = false;
        }

        void OpenBusinessDetailsPartTwo(System.Object sender, System.EventArgs e)
        {
            OpenBusinessDetailsPageTwo();
        }

        void GobackTapped(System.Object sender, System.EventArgs e)
        {
            // The grid's visibility is the only record of which panel is open: a visible second
            // panel is closed first, and back reaches the view model only from the first panel.
            if (BusinessDetailsGrid2.IsVisible)
            {
                CloseBusinessDetailsPageTwo();
            }
            else
            {
                _viewModel.GoBackClicked();
            }

        }
        async void UploadCertificate(System.Object sender, System.EventArgs e)
        {
            try
            {
                // If BusinessRegisteredName is null this throws, the catch below only logs it, and
                // no action sheet appears.
                var businessName = _viewModel.BusinessRegisteredName.ToLower();
                // Returns the tapped button text; "Cancel" or a dismissed sheet matches no case,
                // so nothing happens.
                var actionSheet = await Application.Current.MainPage.DisplayActionSheet("Select File Type To Upload", "Cancel", null, "Camera", "Gallery", "Document");
                switch (actionSheet)
                {
                    case "Camera":
                        // These helpers are async void and not awaited, so this method returns
                        // once they reach their first await; each one catches its own exceptions.
                        CaptureCert();
                        break;
                    case "Gallery":
                        SelectPhotoCert();
                        break;
                    case "Document":
                        DocumentCert();
                        break;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async void SelectPhotoCert()
        {
            try
            {
                // A null business name makes ToLower throw before the picker opens, which leads to
                // the catch and its prompt to enter the name.
                var businessName = _viewModel.BusinessRegisteredName.ToLower();
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "Please pick a photo"
                });
                // Null means nothing was picked, so the labels and the view model keep their
                // previous state.
                if (photo != null)
                {
                    FileName = photo.FileName;
                    // App.CertFilePath is static, so the full path stays available beyond this
                    // page; only the bare file name goes to the view model.
                    App.CertFilePath = photo.FullPath;
                    enterCertifacte.Text = FileName;
                    enterCertifacte.TextColor = Color.Black;
                    enterpermitOrCertifacte.Text = "Replace";
                    enterpermitOrCertifacte.TextColor = Color.FromHex("#D9D9D9");
                    _viewModel.Cert = FileName;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the null-name case or a picker error, shows this prompt
                // and resets the row's labels, not _viewModel.Cert, to the initial Upload state.
                await DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
                enterpermitOrCertifacte.Text = "Upload";
                enterpermitOrCertifacte.TextColor = Color.FromHex("#3B5998");
                enterCertifacte.Text = "Comapny/Business Name Certificate";
            }
        }

        async void CaptureCert()
        {
            try
            {
                // Opens the device camera; a camera or permission failure lands in the catch
                // below.
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo != null)
                {
                    FileName = photo.FileName;
                    App.CertFilePath = photo.FullPath;
                }
                enterCertifacte.Text = FileName;
                enterCertifacte.TextColor = Color.Black;
                enterpermitOrCertifacte.Text = "Replace";
                enterpermitOrCertifacte.TextColor = Color.FromHex("#D9D9D9");
                _viewModel.Cert = FileName;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
                enterpermitOrCertifacte.Text = "Upload";
                enterpermitOrCertifacte.TextColor = Color.FromHex("#3B5998");
                enterCertifacte.Text = "Comapny/Business Name Certificate";
            }

        }
        async void DocumentCert()
        {
            try
            {
                // Only PDF files can be chosen; a cancelled picker returns null.
                var file = await FilePicker.PickAsync(new PickOptions
                {
                    FileTypes = FilePickerFileType.Pdf,
                    PickerTitle = "Pick a File"
                });

                if (file != null)
                {
                    FileName = file.FileName;
                    App.CertFilePath = file.FullPath;
                    enterCertifacte.Text = FileName;
                    enterCertifacte.TextColor = Color.Black;
                    enterpermitOrCertifacte.Text = "Replace";
                    enterpermitOrCertifacte.TextColor = Color.FromHex("#D9D9D9");
                    _viewModel.Cert = FileName;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
                enterpermitOrCertifacte.Text = "Upload";
                enterpermitOrCertifacte.TextColor = Color.FromHex("#3B5998");
                enterCertifacte.Text = "Comapny/Business Name Certificate";
            }
        }
        async void UploadLogo(System.Object sender, System.EventArgs e)
        {
            // Uses the page's own DisplayActionSheet and reads no business name before showing it;
            // unmatched results such as "Cancel" do nothing.
            var action = await DisplayActionSheet("Select File Type To Upload", "Cancel", null, "Gallery", "Camera", "Document");

            switch (action)
            {
                case "Camera":
                    Capture();
                    break;
                case "Gallery":
                    SelectPhoto();
                    break;
                case "Document":
                    Document();
                    break;
            }
        }
        async void SelectPhoto()
        {
            try
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "Please pick a photo"
                });
                if (photo != null)
                {
                    FileLogo = photo.FileName;
                    // The logo is kept three ways: its name in FileLogo and the view model, its
                    // path in App.LogoFilePath, and a loadable image in App.UserLogo built from
                    // the photo's contents.
                    App.LogoFilePath = photo.FullPath;
                    var stream = await photo.OpenReadAsync();
                    App.UserLogo = ImageSource.FromStream(() => stream);
                    logolabel.Text = FileLogo;
                    logolabel.TextColor = Color.Black;
                    uploadlogo.Text = "Replace";
                    uploadlogo.TextColor = Color.FromHex("#D9D9D9");
                    _viewModel.LogoDoc = FileLogo;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
                uploadlogo.Text = "Upload";
                uploadlogo.TextColor = Color.FromHex("#3B5998");
                logolabel.Text = "Comapny Logo";
            }
        }

        async void Capture()
        {
            try
            {
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo != null)
                {
                    FileLogo = photo.FileName;
                    App.LogoFilePath = photo.FullPath;
                    var stream = await photo.OpenReadAsync();
                    // Same bookkeeping as SelectPhoto, with the camera as the source.
                    App.UserLogo = ImageSource.FromStream(() => stream);
                    logolabel.Text = FileLogo;
                    logolabel.TextColor = Color.Black;
                    uploadlogo.Text = "Replace";
                    uploadlogo.TextColor = Color.FromHex("#D9D9D9");
                    _viewModel.LogoDoc = FileLogo;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
                uploadlogo.Text = "Upload";
                uploadlogo.TextColor = Color.FromHex("#3B5998");
                logolabel.Text = "Comapny Logo";
            }
        }

        async void Document()
        {
            try
            {
                var file = await FilePicker.PickAsync(new PickOptions
                {
                    FileTypes = FilePickerFileType.Pdf,
                    PickerTitle = "Pick a File"
                });
                // A picked PDF logo replaces an earlier logo's file and image too.
                if (file != null)
                {
                    FileLogo = file.FileName;
                    App.LogoFilePath = file.FullPath;
                    // Here the image source is built from the file path rather than from a stream.
                    App.UserLogo = ImageSource.FromFile(file.FullPath);
                    logolabel.Text = FileLogo;
                    logolabel.TextColor = Color.Black;
                    uploadlogo.Text = "Replace";
                    uploadlogo.TextColor = Color.FromHex("#D9D9D9");
                    _viewModel.LogoDoc = FileLogo;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Enter BusinessRegistered Name", "ok");
                uploadlogo.Text = "Upload";
                uploadlogo.TextColor = Color.FromHex("#3B5998");
                logolabel.Text = "Comapny Logo";
            }
        }
        void SelectedIndex(System.Object sender, System.EventArgs e)
        {
            // Unlike the other picker handlers, this one reads the sender, so it serves whichever
            // picker raises it.
            var picker = sender as Picker;
            var index = picker.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected, and that case is skipped.
            if (index > -1)
            {
                var result = picker.Items[picker.SelectedIndex];
                _viewModel.SelectedCountryName = result;
                // The country name is stored before GetStates is called with the same name.
                _viewModel.GetStates(result);
            }
        }

        void SelectedBankName(System.Object sender, System.EventArgs e)
        {
            // Reads the named bank picker directly and ignores the sender.
            var picker = selectbankName;
            var index = picker.SelectedIndex;
            if (index > -1)
            {
                var result = picker.Items[picker.SelectedIndex];
                _viewModel.SelectedBankName = result;
            }
        }

        void SelectedStateName(System.Object sender, System.EventArgs e)
        {
            // Same -1 guard; the chosen state text is stored as shown.
            var picker = selectbusinessAddressState;
            var index = picker.SelectedIndex;
            if (index > -1)
            {
                var result = picker.Items[picker.SelectedIndex];
                _viewModel.SelectedStateName = result;
            }
        }
        void SelectedBusinessRegistrationType(System.Object sender, System.EventArgs e)
        {
            // Stores the displayed text of the chosen registration type, not its index.
            var picker = selectbusinessRegistrationType;
            var index = picker.SelectedIndex;
            if (index > -1)
            {
                var result = picker.Items[picker.SelectedIndex];
                _viewModel.SelectedBusinessRegTypeName = result;
            }
        }
        
    }
}
