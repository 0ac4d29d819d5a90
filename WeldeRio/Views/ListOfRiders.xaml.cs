/*
 * Page listing riders: resolves its view model from the locator, has it load riders on every
 * appearance, and hands the back button click to it.
 */
using System;
using Xamarin.Forms;
using WeldeRio.ViewModel.Base;
using WeldeRio.ViewModel;

namespace WeldeRio.Views
{
    public partial class ListOfRiders : ContentPage
    {
        /// <summary>
        /// Null if BindingContext is replaced by another type, and the calls below would then
        /// throw.
        /// </summary>
        private ListOfRidersViewmodel _viewModel => BindingContext as ListOfRidersViewmodel;
        public ListOfRiders()
        {
            InitializeComponent();

            BindingContext = ViewModelLocator.Resolve<ListOfRidersViewmodel>();
        }


        protected override async void OnAppearing()
        {
            _viewModel.GetRiders();

            base.OnAppearing();
        }

        void GobackClicked(System.Object sender, System.EventArgs e)
        {
            _viewModel.Goback();
        }
    }
}
