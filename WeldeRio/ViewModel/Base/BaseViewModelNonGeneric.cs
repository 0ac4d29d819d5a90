using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeldeRio.Services;

namespace WeldeRio.ViewModel.Base
{
    /// <summary>
    /// Base of every view model: property-change notification, the analytics service and the
    /// Init hook NavigationService calls after a page is pushed.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected IAnalyticsService AnalyticsService { get; }

        protected BaseViewModel(IAnalyticsService analyticsService)
        {
            AnalyticsService = analyticsService;
        }

        /// <summary>
        /// Runs after navigation to the view model's page.
        /// </summary>
        public virtual void Init() { }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
