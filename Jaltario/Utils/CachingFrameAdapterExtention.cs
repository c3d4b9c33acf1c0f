/*
 * Wraps page navigation so that pages needing a login, or pages barred in demo mode, cannot be
 * opened directly, and trims the navigation history at fixed points. Navigate works out the view
 * model type for a page and checks PreLoginMarkerAttribute and DemoMarkerAttribute on it. When the
 * user is logged out and the page is not allowed, the target is stored in _nextViewType,
 * _nextParameter and _nextKey, and the registration page is shown instead. AuthComplete then sets
 * _isLogined and replays that stored target. OnNavigated binds a view model chosen by key and
 * login state through ViewModelLocatorEx. It clears history when the menu or main page opens, and
 * clears the stored target once its page appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Serialization.Attributes;
using Jaltario.Core.Services;
using Jaltario.Core.Utils;
using Jaltario.Requests.Erib.Exceptions;
using Jaltario.ViewModels.Profile;
using Windows.ApplicationModel;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using System.Reflection;


namespace Jaltario.Utils
{
    public class CachingFrameAdapterExtention : CachingFrameAdapter, ICleanable, IAdvancedNavigationService
    {
        /// <summary>
        /// Frame page cache size; it is also restored after the cache is shrunk to drop cached
        /// pages.
        /// </summary>
        private const int PagesCacheSize = 5;

        private readonly NavigationSettings _settings;
        private readonly Frame _frame;
        /// <summary>
        /// Set only by AuthComplete and reset only by ClearHelpData; it also decides which
        /// registered view model instance ViewModelLocatorEx picks.
        /// </summary>
        private bool _isLogined;
        /// <summary>
        /// Key handed from Navigate to the following OnNavigated, which consumes it once and resets
        /// it to null.
        /// </summary>
        private string _keyForLastViewModel;

        /// <summary>
        /// Stored navigation target while the user is not logged in; null means nothing is waiting
        /// for AuthComplete.
        /// </summary>
        private Type _nextViewType;
        private Object _nextParameter;
        private String _nextKey;
        /// <summary>
        /// Pivot index for the menu view model; -1 means no selection is pending.
        /// </summary>
        private int _menuPivotIndex;

        /// <summary>
        /// Resolved from IoC on every access rather than held.
        /// </summary>
        private IDemoService _demoService => IoC.Get<IDemoService>();

        private bool IsLoginedOrDemo => _isLogined || _demoService.IsDemo;

        public CachingFrameAdapterExtention(Frame frame, NavigationSettings settings, bool treatViewAsLoaded = false)
            : base(frame, treatViewAsLoaded)
        {
            _settings = settings;
            _frame = frame;
            _frame.CacheSize = PagesCacheSize;
        }

        /// <summary>
        /// Only succeeds while the registration page or one of MoreAuthPages is current; elsewhere
        /// it returns false without logging in. With no stored target it returns true, otherwise
        /// the result of replaying that navigation.
        /// </summary>
        public bool AuthComplete()
        {
            if (_settings.RegistrationPage != CurrentSourcePageType
                &&
                _settings.MoreAuthPages.All(x => x != CurrentSourcePageType))
            {
                return false;
            }

            _isLogined = true;
            return _nextViewType == null || Navigate(_nextViewType, _nextParameter, _nextKey);
        }

        public override bool Navigate(Type sourcePageType)
        {
            return Navigate(sourcePageType, null, null);
        }

        public override bool Navigate(Type sourcePageType, object parameter)
        {
            return Navigate(sourcePageType, parameter, null);
        }

        public bool Navigate(Type viewType, object parameter, string key)
        {
            Log.Debug($"Navigate: Page = {viewType}");

            // Resolution order: the runtime type of an instance found by key and login state, then
            // the type the locator maps the view to, then the view type itself, so the attribute
            // checks below always have a type to inspect.
            var viewModelType = ViewModelLocatorEx.LocateForViewType(viewType, key, _isLogined)?.GetType()
                                ?? ViewModelLocator.LocateTypeForViewType.Invoke(viewType, false) ?? viewType;

            // Outside demo mode this is false. In demo mode it is true, or it throws when the view
            // model is marked as not allowed in demo mode.
            var successIfDemoMode = CheckDemoMode(viewModelType);

            var page = viewModelType.GetAttribute<PreLoginMarkerAttribute>();
            // A view model without PreLoginMarkerAttribute counts as needing login; only
            // [PreLoginMarker(true)] lets a logged-out user through.
            var canNavigate = page != null && page.CanNavigateWithoutAuth;

            if (!_isLogined && !canNavigate && !successIfDemoMode)
            {
                // Storing overwrites any earlier stored target, so AuthComplete replays only the
                // latest blocked request.
                _nextViewType = viewType;
                _nextParameter = parameter;
                _nextKey = key;
                return base.Navigate(_settings.RegistrationPage, null);
            }

            // Saved before base.Navigate because the frame raises OnNavigated after this point,
            // and the binding there reads the key.
            _keyForLastViewModel = key;
            return base.Navigate(viewType, parameter);
        }

        public bool NavigateToViewModel<T>(object parameter, string key)
        {
            var viewModelType = typeof(T);
            Log.Debug($"NavigateToViewModel: ViewModel = {viewModelType}");

            var viewType = ViewLocator.LocateTypeForModelType(viewModelType, null, null);

            var isSuccessfull = false;

            var backStackText = BackStack.ToString();

            if (viewType != null)
            {
                isSuccessfull = Navigate(viewType, parameter, key);
            }
            else
            {
                Log.Error($"No view was found for {viewModelType.FullName}. See the log for searched views. BackStack: {backStackText}. NavigationParameters:", parameter);
            }

            return isSuccessfull;
        }

        public bool NavigateToViewModelAndDeletePrevious<T>(object parameter, string key)
        {
            var result = NavigateToViewModel<T>(parameter, key);
            // After a successful navigation the last back entry is the page just left. Example:
            // back stack [A, B] on page C, navigate to D gives [A, B, C], and removing the last
            // entry gives [A, B], so Back from D returns to B.
            if (result && BackStack.Count >= 1)
            {
                BackStack.RemoveAt(BackStack.Count - 1);
            }

            return result;
        }

        public bool NavigateBackToViewModel<T>()
        {
            var viewModelType = typeof(T);
            Log.Debug($"NavigateBackToViewModel: ViewModel = {viewModelType}");

            var viewType = ViewLocator.LocateTypeForModelType(viewModelType, null, null);

            // FirstOrDefault takes the oldest matching entry. Example: [Menu, X, Y, Z] with target
            // X at index 1 removes Z and Y, leaving [Menu, X], and GoBack then shows X. It returns
            // false when the page is not in the history.
            var pageEntry = BackStack.FirstOrDefault(x => x.SourcePageType == viewType);

            if (pageEntry == null)
            {
                return false;
            }

            var index = BackStack.IndexOf(pageEntry);
            for (var i = BackStack.Count - 1; i > index; i--)
            {
                BackStack.RemoveAt(i);
            }

            GoBack();
            return true;
        }

        public void NavigateToMenuViewModel(int pivotIndex = -1)
        {
            Log.Debug($"NavigateToMenuViewModel: pivotIndex = {pivotIndex}");

            // Stored before navigating so SetDataToMenuViewModel can apply it when the menu page
            // is bound.
            _menuPivotIndex = pivotIndex;

            var pageEntry = BackStack.FirstOrDefault(x => x.SourcePageType == _settings.MenuPage);

            if (pageEntry == null)
            {
                // The menu is not in the history, so it is opened fresh, which still passes
                // through the login check in Navigate.
                Navigate(_settings.MenuPage);
                return;
            }

            var index = BackStack.IndexOf(pageEntry);
            for (var i = BackStack.Count - 1; i > index; i--)
            {
                BackStack.RemoveAt(i);
            }

            GoBack();
        }

        public void NavigateToMenuOrMain()
        {
            Log.Debug(nameof(NavigateToMenuOrMain));

            if (IsLoginedOrDemo)
            {
                NavigateToMenuViewModel(0);
            }
            else
            {
                // Logged-out users go to the main page, which also resets login state.
                NavigateToMainPage();
            }
        }

        public void NavigateToSettings(object parameter = null)
        {
            if (IsLoginedOrDemo)
            {
                NavigateToViewModel<LoginedSettingsViewModel>(parameter, null);
            }
            else
            {
                NavigateToViewModel<BeforLoginedSettingsViewModel>(parameter, null);
            }
        }

        /// <summary>
        /// Logs out and drops any stored target first. The navigation itself is skipped when the
        /// main page is already current.
        /// </summary>
        private void NavigateToMainPage()
        {
            Log.Debug(nameof(NavigateToMainPage));

            ClearHelpData();

            if (CurrentSourcePageType != _settings.MainPage)
            {
                Navigate(_settings.MainPage);
            }
        }

        protected override void OnNavigated(object sender, NavigationEventArgs e)
        {
            // Content that is not a Page is rejected with an exception.
            var view = e?.Content as Page;

            if (view == null)
                throw new ArgumentException("View '" + e?.Content.GetType().FullName + "' should inherit from Page or one of its descendents.");

            Log.Debug($"OnNavigated: Page = {view.GetType()} NavigationMode = {e.NavigationMode}");

            //Если мы открыли страницу Меню или Приветствия, то очищаем всю навигациионную историю приложения.
            if (view.GetType() == _settings.MenuPage ||
                view.GetType() == _settings.MainPage)
            {
                // Shrinking the cache and restoring it discards cached pages before the back and
                // forward history is emptied.
                _frame.CacheSize = 1;
                _frame.CacheSize = PagesCacheSize;
                BackStack.Clear();
                ForwardStack.Clear();
            }

            // NavigationMode.Refresh дополнительно обработывается в методе Caliburn.Micro.CachingFrameAdapter.SuspendState
            if (e.NavigationMode == NavigationMode.Back || e.NavigationMode == NavigationMode.Forward)
            {
                base.OnNavigated(sender, e);
                return;
            }

            if (e.Content == null)
            {
                return;
            }

            CurrentParameter = e.Parameter;

            // An existing DataContext on the page wins; otherwise a view model is located with the
            // saved key and login state. The key is cleared so a later navigation without a key
            // does not reuse it.
            var viewModel = ViewModelLocatorEx.LocateForView(view, _keyForLastViewModel, _isLogined);
            _keyForLastViewModel = null;

            // Вызывает и метод ViewModelBinder.Bind, который через Reflection задаёт значение ViewModel.View
            BindViewModel(view, viewModel);

            // Reaching the stored target after login clears it and empties the history, so Back
            // cannot return to the registration page.
            if (view.GetType() == _nextViewType)
            {
                _nextViewType = null;
                _nextParameter = null;
                _nextKey = null;
                BackStack?.Clear();
            }
        }

        protected override void BindViewModel(DependencyObject view, object viewModel = null)
        {
            base.BindViewModel(view, viewModel);
            // Only the menu page receives the pending pivot index.
            if (view.GetType() == _settings.MenuPage)
            {
                SetDataToMenuViewModel(viewModel);
            }
        }

        public override bool ResumeState()
        {
            // Reports success only when the frame already shows a page.
            if (_frame?.CurrentSourcePageType != null)
            {
                //Все данные из стэка уже были восстановлены стандартным механизмом, ничего дополнительного в этой реализации загружать не нужно.
                return true;
            }

            return false;
        }

        public override bool SuspendState()
        {
            //Дополнительная логика на уровне ViewModel должна быть расположена в методе CreateXmlSerializableStack ( в случае 
            //MFMSFrameAdapter.
            //Для дополнительного сохранения состояния у необходимых ViewModel можно обработать следующий атрибутом:
            //[Microsoft.Phone.PersistenceAttribute]
            return true;
        }

        public override void GoBack()
        {
            // Does nothing without history, so callers such as SafeGoBack and
            // NavigateToMenuViewModel may call it freely.
            if (!CanGoBack) return;

            base.GoBack();
        }

        public void SafeGoBack(ViewAware callingViewModel)
        {
            // Goes back only when no page is current or the current page is the caller's own view,
            // so a caller whose page is no longer on top does not pop some other page.
            if (SourcePageType == null)
            {
                GoBack();
            }

            if (SourcePageType == callingViewModel?.GetView()?.GetType())
            {
                GoBack();
            }
        }

        public void SafeGoBack(Page page)
        {
            if (SourcePageType == null)
            {
                GoBack();
            }

            if (SourcePageType == page?.GetType())
            {
                GoBack();
            }
        }

        public void BackPressedHandler(BackPressedEventArgs e)
        {
            // With history present, e.Handled stays false and the back press is left to other
            // handling. Only an empty history is handled here.
            if (CanGoBack)
            {
                return;
            }

            // Работаем с кнопкой назад только для главного окна. Её смерчинг для другие целей.
            e.Handled = true;

            //Если мы на главном окне - закрываем приложение
            if (SourcePageType == _settings.MainPage)
            {
                // On the main page, Back with no history exits the app. Elsewhere it shows the
                // main page, which also logs the user out.
                Application.Current.Exit();
            }
            else
            {
                NavigateToMainPage();
            }
        }

        //Добавляет данные, которые необходимо передать на MenuPage.
        private void SetDataToMenuViewModel(object viewModel)
        {
            // The index is written to a case-insensitively matched "SelectedIndex" property if one
            // exists. It is then reset to -1 so it applies only once.
            if (viewModel == null || _menuPivotIndex == -1)
            {
                return;
            }

            var property = ConventionManager.GetPropertyCaseInsensitive(viewModel.GetType(), "SelectedIndex");
            property?.SetValue(viewModel, _menuPivotIndex,null);
            _menuPivotIndex = -1;
        }

        private bool CheckDemoMode(Type viewModelType)
        {
            if (!_demoService.IsDemo)
            {
                return false;
            }

            // In demo mode, a view model with no DemoMarkerAttribute, or one marked true, is
            // allowed; only a false marker throws.
            var page = viewModelType.GetAttribute<DemoMarkerAttribute>();
            if (page != null && !page.CanGoToThisPageInDemoMode)
            {
                throw new DemoAccessDeniedException().OnUI();
            }

            return true;
        }

        private List<object> GetViewModelBackStack()
        {
            // Reads the base adapter's private cached view-model list through reflection; the
            // result is null if that field is not found.
            var field = typeof(CachingFrameAdapter).GetRuntimeFields()?.FirstOrDefault(i => i.Name == "viewModelBackStack");
            return field?.GetValue(this) as List<object>;
        }

        public void Clean(CleaningState state)
        {
            // Every cached view model that implements ICleanable receives the same cleaning state.
            foreach (var viewModel in GetViewModelBackStack())
            {
                (viewModel as ICleanable)?.Clean(state);
            }

            // Soft keeps the history up to and including the menu page, or clears it all when the
            // menu is absent. Hard and any higher state return to the main page, which logs out.
            if (state == CleaningState.Soft)
            {
                ForwardStack.Clear();
                var pageEntry = BackStack.FirstOrDefault(x => x.SourcePageType == _settings.MenuPage);
                if (pageEntry == null)
                {
                    BackStack.Clear();
                    return;
                }

                var index = BackStack.IndexOf(pageEntry);
                for (var i = BackStack.Count - 1; i > index; i--)
                {
                    BackStack.RemoveAt(i);
                }
            }
            else if (state >= CleaningState.Hard)
            {
                NavigateToMainPage();
            }
        }

        private void ClearHelpData()
        {
            // Drops cached pages, then resets login, the saved key, the stored target and the
            // pending pivot index to their starting values.
            _frame.CacheSize = 0;
            _frame.CacheSize = PagesCacheSize;
            _isLogined = false;
            _keyForLastViewModel = null;
            _nextViewType = null;
            _nextParameter = null;
            _nextKey = null;
            _menuPivotIndex = -1;
        }

        protected static class ViewModelLocatorEx
        {
            public static object LocateForView(object view, string key, bool isLogined)
            {
                if (view == null)
                {
                    return null;
                }

                // A view that already has a DataContext keeps it; a null view yields null.
                return (view as FrameworkElement)?.DataContext ?? LocateForViewType(view.GetType(), key, isLogined);
            }

            public static object LocateForViewType(Type viewType, string key, bool isLogined)
            {
                // Caliburn.Micro's locator is asked first without interface search and then with
                // it. Each lookup is kept only if it yields an instance.
                var viewModelType = ViewModelLocator.LocateTypeForViewType.Invoke(viewType, false);

                if (viewModelType != null)
                {
                    var instance = GetInstance(viewModelType, key, isLogined);
                    if (instance != null)
                    {
                        return instance;
                    }
                }

                viewModelType = ViewModelLocator.LocateTypeForViewType.Invoke(viewType, true);
                return viewModelType == null ? null : GetInstance(viewModelType, key, isLogined);
            }

            private static object GetInstance(Type viewModelType, string key, bool isLogined)
            {
                // Without a key, the first registered instance whose marker fits the session wins.
                // Example: logged out (isLogined false), an instance marked [PreLoginMarker(true)]
                // gives logined true, and false == !true matches. If none fits, the first instance
                // is used. With a key, a keyed resolution is done instead.
                if (key == null)
                {
                    var instances = IoC.GetAllInstances.Invoke(viewModelType);
                    if (instances == null)
                    {
                        return null;
                    }

                    foreach (var instance in instances)
                    {
                        var item = instance.GetType().GetAttribute<PreLoginMarkerAttribute>();
                        var logined = item != null && item.CanNavigateWithoutAuth;
                        if (isLogined == !logined)
                        {
                            return instance;
                        }
                    }

                    return instances.FirstOrDefault(); ;
                }

                return IoC.GetInstance(viewModelType, key);
            }
        }
    }

    public class NavigationSettings
    {
        public NavigationSettings()
        {
            // Starts empty so the All check in AuthComplete works before any extra pages are
            // added.
            MoreAuthPages = new List<Type>();
        }

        public Type MainPage { get; set; }

        public Type MenuPage { get; set; }

        public Type RegistrationPage { get; set; }

        public List<Type> MoreAuthPages { get; set; }
    }
}
