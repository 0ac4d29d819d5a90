using System.Runtime.CompilerServices;
using WeldeRio.Services;

namespace WeldeRio.ViewModel.Base
{
    /// <summary>
    /// Base viewmodel to be used for all ViewModels
    /// </summary>
    public abstract class BaseViewModel<TParameter> : BaseViewModel
    {
        /// <summary>
        /// Navigation without a parameter lands here, so overrides of Init(TParameter) receive
        /// default(TParameter): null for reference types, zero for numbers.
        /// </summary>
        public override void Init()
            => Init(default);

        /// <summary>
        /// Init the specified ViewModel when you need to pass in a parameter to the ViewModel after navigation.
        /// Useful for especially on Pages/Services that take place after a Save or passing Identifiers during navigation
        /// </summary>
        /// <param name="temp">Parameter to be passed to the ViewModel for Startup Loading</param>
        public virtual void Init(TParameter temp){ }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseViewModel"/> class.
        /// </summary>
        protected BaseViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {

        }
    }
}
