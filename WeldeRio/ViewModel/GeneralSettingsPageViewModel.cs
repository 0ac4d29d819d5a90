/*
 * Backs a settings page whose buttons and switches bind to commands. The back arrow pops
 * navigation. The clear-cache switch clears the navigation back stack. The notifications switch
 * stores its state in SwitchValue for binding. The four toggle commands are Command<bool>, so each
 * handler receives the switch state as its parameter.
 */
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using System;
using Xamarin.Forms;

namespace WeldeRio.ViewModel
{
    public class GeneralSettingsPageViewModel:BaseViewModel
    {
        INavigationService Navigation;
        public Command BackArrowCommand { get; set; }
        public Command MenuIconCommand { get; set; }
        public Command GotoTermsOfUsePageCommand { get; set; }
        public Command GotoPrivacyPageCommand { get; set; }
        public Command NotificationsCommand { get; set; }
        public Command ClearCacheCommand { get; set; }
        public Command DoNotCallCommand { get; set; }
        /// <summary>
        /// Get-only, so the constructor is the only place it can be assigned.
        /// </summary>
        public Command ShareLocationCommand { get; }
        string _switchValue;

        public GeneralSettingsPageViewModel(INavigationService navigationService, WeldeRio.Services.IAnalyticsService analyticsService)
               : base(analyticsService)
        {
            this.Navigation = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
 
            BackArrowCommand = new Command(BackArrowCommandClicked);
            MenuIconCommand = new Command(MenuIconCommandClicked);
            GotoTermsOfUsePageCommand = new Command(GotoTermsOfUsePageCommandClicked);
            GotoPrivacyPageCommand = new Command(GotoPrivacyPageCommandClicked);

            NotificationsCommand = new Command<bool>(value =>
            {
                ExecuteSwitchCommand(value);
            });

            ClearCacheCommand = new Command<bool>(value =>
            {
                ExecuteClearCacheCommand(value);
            });

            DoNotCallCommand = new Command<bool>(value =>
            {
                ExecuteDoNotCallCommandCommand(value);
            });

            ShareLocationCommand = new Command<bool>(value =>
            {
                ExecuteShareLocationCommandCommand(value);
            });
        }

        private void ExecuteShareLocationCommandCommand(bool value)
        {
        }

        private void ExecuteDoNotCallCommandCommand(bool value)
        {
        }

        private void GotoPrivacyPageCommandClicked(object obj)
        {
        }

        private void GotoTermsOfUsePageCommandClicked(object obj)
        {
        }

        /// <summary>
        /// Clears the back stack whatever the switch value is, so switching it off clears it as
        /// well.
        /// </summary>
        private void ExecuteClearCacheCommand(bool value)
        {
            Navigation.ClearBackStack();
        }

        /// <summary>
        /// Holds "True" or "False" from bool.ToString. The setter skips equal values, so sending
        /// the same state twice raises only one notification.
        /// </summary>
        public string SwitchValue
        {
            get { return _switchValue; }
            set
            {
                if (_switchValue == value)
                    return;
                _switchValue = value;
                OnPropertyChanged(nameof(SwitchValue));
            }
        }
        private void MenuIconCommandClicked(object obj)
        {
        }

        private void BackArrowCommandClicked(object obj)
        {
            // Uses the navigation service checked for null in the constructor.
            Navigation.GoBack();
        }

        private void ExecuteSwitchCommand(bool value)
        {
            SwitchValue = value.ToString();
        }
        public override void Init()
        {
        }
    }
}
