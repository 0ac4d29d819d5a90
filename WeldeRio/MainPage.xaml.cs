/*
 * Sets up the main page: it resolves its view model as the binding context, and the start-journey
 * handler calls that view model's Test method.
 */
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using System;
using System.IO;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Cast with as, so this is null whenever the binding context is not a MainPageViewModel.
        /// </summary>
        MainPageViewModel _viewModel => BindingContext as MainPageViewModel;

       
        public MainPage()
        {
            InitializeComponent();

            // Set after InitializeComponent, so the XAML-built elements exist when the binding
            // context is set.
            this.BindingContext = ViewModelLocator.Resolve<MainPageViewModel>();
            ApplyMapTheme();
        }

        private void ApplyMapTheme()
        {
            var assembly = typeof(MainPage).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("WeldeRio.MapResources.MapTheme.json");

            using (var reader = new StreamReader(stream))
            {
                reader.ReadToEnd();
            }

        }

        /// <summary>
        /// Relies on the constructor having set the binding context.
        /// </summary>
        void StartJourneyCommand(object sender, EventArgs e)
        {
            _viewModel.Test();
        }

    }
}
