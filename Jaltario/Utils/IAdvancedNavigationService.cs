using Caliburn.Micro;
using Windows.Phone.UI.Input;

namespace Jaltario.Utils
{
    /// <summary>
    /// Навигация между экранами приложения: по модели представления, с учётом авторизации и демо-режима.
    /// </summary>
    public interface IAdvancedNavigationService : INavigationService
    {
        /// <summary>
        /// Marks the user as logged in and resumes the navigation deferred by the auth redirect.
        /// </summary>
        bool AuthComplete();

        /// <summary>
        /// navigationType is the container key of the view model (product type, map mode...).
        /// </summary>
        bool NavigateToViewModel<T>(object parameter = null, string navigationType = null);

        /// <summary>
        /// Navigates, then drops the page just left from the back stack.
        /// </summary>
        bool NavigateToViewModelAndDeletePrevious<T>(object parameter = null, string navigationType = null);

        /// <summary>
        /// -1 leaves the menu pivot untouched.
        /// </summary>
        void NavigateToMenuViewModel(int pivotIndex = -1);

        void NavigateToMenuOrMain();

        void NavigateToSettings(object parameter = null);

        /// <summary>
        /// Goes back only while the calling view model is the current screen.
        /// </summary>
        void SafeGoBack(ViewAware callingViewModel);

        /// <summary>
        /// Goes back only while the calling page (a screen without a view model) is the current one.
        /// </summary>
        void SafeGoBack(Windows.UI.Xaml.Controls.Page page);

        /// <summary>
        /// Hardware Back when no other handler took it.
        /// </summary>
        void BackPressedHandler(BackPressedEventArgs e);
    }
}
