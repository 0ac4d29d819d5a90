/*
 * Has no members of its own; its protected constructor only passes the analytics service to
 * BaseViewModel.
 */
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;


namespace WeldeRio.ViewModel
{
    public class OrdersViewModel: BaseViewModel
    {

        protected OrdersViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
        }
    }
}
