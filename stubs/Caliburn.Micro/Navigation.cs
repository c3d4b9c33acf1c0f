// Stand-in for Caliburn.Micro's WinRT navigation contract: INavigationService, NavigationExtensions
// (NavigateToViewModel, For) and NavigateHelper<TViewModel>. Frame handling is left to the implementer of
// INavigationService (FrameAdapter); a view-model type is navigated to through its view type.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Windows.UI.Xaml.Navigation;

namespace Caliburn.Micro
{
    public interface INavigationService
    {
        bool Navigate(Type sourcePageType);

        bool Navigate(Type sourcePageType, object parameter);

        void GoBack();

        void GoForward();

        bool CanGoBack { get; }

        bool CanGoForward { get; }

        Type SourcePageType { get; set; }

        Type CurrentSourcePageType { get; }

        object CurrentParameter { get; }

        IList<PageStackEntry> BackStack { get; }

        IList<PageStackEntry> ForwardStack { get; }

        bool SuspendState();

        bool ResumeState();
    }

    public static class NavigationExtensions
    {
        /// <summary>
        /// Navigates to the view of the view-model type.
        /// </summary>
        public static bool NavigateToViewModel(this INavigationService navigationService, Type viewModelType, object parameter = null)
        {
            var viewType = ViewLocator.LocateTypeForModelType(viewModelType, null, null);
            return navigationService.Navigate(viewType, parameter);
        }

        public static bool NavigateToViewModel<TViewModel>(this INavigationService navigationService, object parameter = null)
        {
            return navigationService.NavigateToViewModel(typeof(TViewModel), parameter);
        }

        public static NavigateHelper<TViewModel> For<TViewModel>(this INavigationService navigationService)
        {
            return new NavigateHelper<TViewModel>().AttachTo(navigationService);
        }
    }

    /// <summary>
    /// Collects property values for the target view model; Navigate passes them as the navigation parameter,
    /// a Dictionary of property name to value.
    /// </summary>
    public class NavigateHelper<TViewModel>
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private INavigationService _navigationService;

        /// <summary>
        /// A null reference value is not recorded.
        /// </summary>
        public NavigateHelper<TViewModel> WithParam<TValue>(Expression<Func<TViewModel, TValue>> property, TValue value)
        {
            if (value is ValueType || !ReferenceEquals(null, value))
            {
                _parameters[property.GetMemberInfo().Name] = value;
            }

            return this;
        }

        public NavigateHelper<TViewModel> AttachTo(INavigationService navigationService)
        {
            _navigationService = navigationService;
            return this;
        }

        public void Navigate()
        {
            if (_navigationService == null)
            {
                throw new InvalidOperationException("Cannot navigate without attaching an INavigationService. Call AttachTo first.");
            }

            _navigationService.NavigateToViewModel<TViewModel>(_parameters);
        }
    }
}
