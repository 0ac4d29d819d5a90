/*
 * Builds one shared dependency container when the class is first used, and uses an attached
 * property to give a view its view model. Service interfaces are mapped to implementation types,
 * three are filled with objects taken from the Xamarin.Forms DependencyService, and view-model
 * classes are registered by their own type. When AutoWireViewModel changes on an element, the
 * handler builds a view-model type name from the view's type name and looks it up in the view's
 * assembly. It then resolves that type from the container and sets it as the binding context.
 */
using System;
using System.Globalization;
using System.Reflection;
using IxmeNex.Repository.AWS;
using IxmeNex.Repository.FirebaseRealTime;
using IxmeNex.Services;
using IxteNex.Repository;
using IxteNex.RealtimeRepository;
using WeldeRio.Interfaces;
using WeldeRio.Services;
using Xamarin.Forms;

namespace WeldeRio.ViewModel.Base
{
    /// <summary>
    /// Handles View to ViewModel wireups.when binding context
    /// </summary>
    /// <example>
    ///<views:LoginPage
    ///  xmlns:views="clr-namespace:WeldeRio.Views"
    ///  xmlns:viewmodels="clr-namespace:WeldeRio.ViewModels" 
    ///  viewmodels:ViewModelLocator.AutoWireViewModel="True"
    /// </example>
    public static class ViewModelLocator
    {
        #region private
        static TinyIoC.TinyIoCContainer _container;

        /// <summary>
        /// The static constructor runs before any member of the class is first used, including the
        /// attached property set from XAML, so every registration is in place before a view can be
        /// wired.
        /// </summary>
        static ViewModelLocator()
        {
            _container = new TinyIoC.TinyIoCContainer();
            _container.Register<INavigationService, NavigationService>();
            _container.Register<IAnalyticsService, AppCenterAnalyticsService>();
            // These platform services are fetched from DependencyService once, when this
            // constructor runs, so the container keeps handing out those same objects.
            _container.Register<IAuthService>(DependencyService.Get<IAuthService>());
            _container.Register<ILocationConsent>(DependencyService.Get<ILocationConsent>());
            _container.Register<ISettingsService>(DependencyService.Get<ISettingsService>());
            _container.Register<IGoogleMapsService, GoogleMapsService>();
            _container.Register<IAWSConfiguration, AWSConfiguration>();
            _container.Register<IBusinessOwnersRepository, BusinessOwnerRepository>();
            _container.Register<IBusinessOwnerRidersRepository, BusinessOwnerRidersRepository>();
            _container.Register<IEarningsRepository, EarningsRepository>();
            _container.Register<IRiderRepository, RiderRepository>();
            _container.Register<IRiderRealtimeRepository, RiderRealtimeRepository>();
            _container.Register<IOrderRealtimeRepository, OrderRealtimeRepository>();
            _container.Register<IPushNotificationService, PushNotificationService>();
            _container.Register<IOrderRepository, OrderRepository>();
            _container.Register<IVerify, Verification>();
            // View models are registered under their concrete class, so Resolve<T> and the
            // auto-wiring handler can ask for them by that class.
            _container.Register<StartViewmodel>();
            _container.Register<MainPageViewModel>();
            _container.Register<RegisterRidersViewModel>();
            _container.Register<LoginPageViewModel>();
            _container.Register<SignUpEmailViewModel>();
            _container.Register<InformationPageViewModel>();
            _container.Register<LoginEmailPageViewModel>();
            _container.Register<ResetPasswordViewModel>();
            _container.Register<ProfilePageViewModel>();
            _container.Register<BusinessOwnerHomePageViewmodel>();
            _container.Register<ListOfRidersViewmodel>();
            _container.Register<RiderProfilePageViewModel>();
            _container.Register<TransportRegisterationViewmodel>();
            _container.Register<ScheduleDeliveryViewModel>();
            _container.Register<ScanQrCodeViewModel>();
            _container.Register<EarningsViewModel>();
            _container.Register<WalletsViewModel>();
            _container.Register<HelpOrSupportViewModel>();
            _container.Register<GeneralSettingsPageViewModel>();
            _container.Register<ScheduledTripsHistoryViewModel>();
            _container.Register<OrdersViewModel>();
            _container.Register<OrderPageViewModel>();
            _container.Register<NewPasswordViewModel>();



        }

        /// <summary>
        /// Gives code that is not wired through the attached property access to the shared
        /// container.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            return _container.Resolve<T>();
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindable objects that are not an Element are ignored. The handler never reads
            // newValue, so setting the property back to false also runs the lookup.
            if (!(bindable is Element view))
                return;

            // Get the viewmodel
            var viewType = view.GetType();
            // Example: "WeldeRio.Views.LoginPage" becomes
            // "WeldeRio.ViewModels.LoginPageModel" once "Model" is appended below.
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            // Adding the view assembly's full name makes an assembly-qualified name, so
            // Type.GetType searches only that assembly, and a view model in another assembly is
            // not found.
            var viewModelTypeName = string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", name, viewType.GetTypeInfo().Assembly.FullName);

            var viewModelType = Type.GetType(viewModelTypeName);
            // If no type matches, the view's binding context is left unchanged and no error is
            // raised.
            if (viewModelType == null)
                return;

            // The non-generic Resolve builds the view model and its constructor arguments from the
            // container's registrations.
            var viewModel = _container.Resolve(viewModelType);
            view.BindingContext = viewModel;
        }
        #endregion

        #region AutoWireViewModel

        /// <summary>
        /// Custom attached property for setting the ViewModel
        /// </summary>
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        /// <summary>
        /// Getter for the AutoWireViewModel, used to extract the value of the custom
        /// attached property, "AutoWireViewModel".
        /// </summary>
        /// <returns>value of the BindableProperty</returns>
        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            // Unboxes the stored value; an element where the property was never set gives the
            // default false.
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        /// <summary>
        /// Setter for the custom attached property, "AutoWireViewModel".
        /// </summary>
        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }
        #endregion

        public static bool UseMockService { get; set; }
    }
}
