/*
 * Declares navigation driven by view models: view model types are mapped to view types, then
 * callers navigate by naming a view model type, optionally with a parameter, over Xamarin.Forms'
 * INavigation.
 */
using System;
using System.Threading.Tasks;
using WeldeRio.ViewModel.Base;
using Xamarin.Forms;

namespace WeldeRio.Services
{
    public interface INavigationService
    {
        INavigation XFNavigation { get; set; }

        void RegisterViewMapping(Type viewModel, Type view);

        Task NavigateTo<TVM>() where TVM : BaseViewModel;

        Task NavigateTo<TVM, TParameter>(TParameter parameter) where TVM : BaseViewModel;

        Task GoBack();

        void ClearBackStack();
    }
}
