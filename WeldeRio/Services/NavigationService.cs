/*
 * Drives page navigation view-model first: view-model types are registered against page types.
 * Navigating to a view model builds its page through a parameterless constructor, pushes it onto
 * XFNavigation, then calls Init on the page's binding context. Popups take the same path through
 * the Rg.Plugins.Popup extensions. XFNavigation must be assigned and the mappings registered
 * before navigating, and an unmapped view model throws ArgumentException. Going back pops pages
 * and raises CanGoBackChanged so bindings can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using WeldeRio.ViewModel.Base;

namespace WeldeRio.Services
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Keyed by view-model type; each value is the page type constructed for it.
        /// </summary>
        private readonly IDictionary<Type, Type> _viewMapping = new Dictionary<Type, Type>();
        public INavigation XFNavigation { get; set; }

        /// <summary>
        /// True whenever the stack holds any page at all, the current one included.
        /// </summary>
        public bool CanGoBack => XFNavigation.NavigationStack != null && XFNavigation.NavigationStack.Count > 0;

        public event PropertyChangedEventHandler CanGoBackChanged;

        public void RegisterViewMapping(Type viewModel, Type view)
        {
            try
            {
                // A second mapping for the same view model makes Add throw. The exception is
                // caught and logged, and the first mapping stays.
                _viewMapping.Add(viewModel, view);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public void ClearBackStack()
        {
            if (XFNavigation.NavigationStack.Count < 2)
            {
                return;
            }

            // Walks down from the page just below the top to the root, so a removal never shifts
            // an index still to be visited. For example, [A,B,C] removes B, then A, leaving C.
            for (var i = XFNavigation.NavigationStack.Count - 2; i >= 0; i--)
            {
                XFNavigation.RemovePage(XFNavigation.NavigationStack[i]);
            }
        }

        public async Task NavigateTo<TVM>() where TVM : BaseViewModel
        {
            await NavigateToView(typeof(TVM));

            // Init runs after the push, on the page now on top. If the page's constructor set no
            // BaseViewModel binding context, Init is skipped.
            if (XFNavigation.NavigationStack.Last().BindingContext is BaseViewModel viewModel)
            {
                viewModel.Init();
            }
        }

        public async Task NavigateTo<TVM, TParameter>(TParameter parameter) where TVM : BaseViewModel
        {
            await NavigateToView(typeof(TVM));
            // Only a BaseViewModel<TParameter> receives the parameter. A view model with a
            // different parameter type gets no Init call at all.
            if (XFNavigation.NavigationStack.Last().BindingContext is BaseViewModel<TParameter> viewModelParameter)
            {
                viewModelParameter.Init(parameter);
            }
        }

        private async Task NavigateToView(Type viewModelType)
        {
            if (!_viewMapping.TryGetValue(viewModelType, out var viewType))
            {
                throw new ArgumentException("No view found in view mapping for " + viewModelType.FullName + ".");
            }

            // The page type needs a parameterless constructor. Without one, FirstOrDefault yields
            // null and the Invoke call throws.
            var page = viewType.GetTypeInfo().DeclaredConstructors.FirstOrDefault(dc => !dc.GetParameters().Any()).Invoke(null) as Page;

            await XFNavigation.PushAsync(page, true);
        }

        private async Task<Page> NavigateToViewPop(Type viewModelType)
        {
            if (!_viewMapping.TryGetValue(viewModelType, out var viewType))
            {
                throw new ArgumentException("No view found in view mapping for " + viewModelType.FullName + ".");
            }

            var page = viewType.GetTypeInfo().DeclaredConstructors.FirstOrDefault(dc => !dc.GetParameters().Any()).Invoke(null) as Page;
            
            // The mapped page must derive from PopupPage, or this cast throws
            // InvalidCastException.
            await XFNavigation.PushPopupAsync((Rg.Plugins.Popup.Pages.PopupPage)page, true);
            return page;
        }

        public Task<Page> RemoveViewFromStack()
        {
            // Pops with no CanGoBack check and without raising CanGoBackChanged.
            return XFNavigation.PopAsync();
        }

        public async Task GoBack()
        {
            if (CanGoBack)
            {
                await XFNavigation.PopAsync(true);
                // Raised only after the pop completes, so listeners read the updated CanGoBack.
                OnCanGoBackChanged();
            }
        }

        public async Task GoBackAsync(object obj)
        {
            if (CanGoBack)
            {
                await XFNavigation.PopAsync(true);
                // As in GoBack, the event fires after the pop; obj plays no part in what happens.
                OnCanGoBackChanged();
            }
        }

        private void OnCanGoBackChanged()
        {
            CanGoBackChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanGoBack)));
        }

        public void RemoveLastView()
        {
            if (XFNavigation.NavigationStack.Count < 2)
            {
                return;
            }

            // Removes the page just below the top, so the current page stays shown: [A,B,C]
            // becomes [A,C].
            var page = XFNavigation.NavigationStack[XFNavigation.NavigationStack.Count - 2];
            XFNavigation.RemovePage(page);
        }

        public void NavigateToUri(Uri uri)
        {
            // default(Uri) is null, so only a null uri is rejected here.
            if (uri == default(Uri))
            {
                throw new ArgumentException("Invalid URI");
            }

            // The launch task is not awaited, so this returns before the external handler opens.
            Launcher.OpenAsync(uri);
        }

        public async Task Pop<TVM>() where TVM : BaseViewModel
        {
            // The popup is not on the navigation stack: its own view model is the one to initialise.
            var popup = await NavigateToViewPop(typeof(TVM));

            if (popup.BindingContext is BaseViewModel viewModel)
            {
                viewModel.Init();
            }
        }
    }
}
