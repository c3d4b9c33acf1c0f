using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Requests.Erib.Exceptions;
using Jaltario.ViewModels.Profile;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.Utils
{
    /// <summary>
    /// Навигация по моделям представления без визуального слоя. Экран задаётся типом страницы
    /// (XxxPage) или, если страницы нет, типом модели (XxxViewModel). Неавторизованная навигация
    /// уводит на страницу регистрации и продолжается после входа; модели ушедших вперёд экранов
    /// хранятся в стеке и снова активируются при возврате.
    /// </summary>
    public class AdvancedNavigationService : IAdvancedNavigationService, ICleanable
    {
        private readonly NavigationSettings _settings;

        // The host's root frame; the pages of screens are plain stand-ins, so it is kept but not navigated.
        private readonly Frame _frame;

        private readonly List<PageStackEntry> _backStack = new List<PageStackEntry>();
        private readonly List<PageStackEntry> _forwardStack = new List<PageStackEntry>();

        // View models of the entries left forwards, kept so that Back returns to the same instance.
        private readonly Dictionary<PageStackEntry, object> _viewModels = new Dictionary<PageStackEntry, object>();

        private PageStackEntry _current;
        private object _currentViewModel;

        private bool _isLogined;

        private Type _nextViewType;
        private object _nextParameter;
        private string _nextKey;
        private int _menuPivotIndex = -1;

        private IDemoService _demoService => IoC.Get<IDemoService>();

        private bool IsLoginedOrDemo => _isLogined || _demoService.IsDemo;

        public AdvancedNavigationService(Frame frame, NavigationSettings settings, bool treatViewAsLoaded = false)
        {
            _frame = frame;
            _settings = settings;
        }

        #region INavigationService

        public Type SourcePageType
        {
            get { return _current?.SourcePageType; }
            set { Navigate(value); }
        }

        public Type CurrentSourcePageType
        {
            get { return _current?.SourcePageType; }
        }

        public object CurrentParameter
        {
            get { return _current?.Parameter; }
        }

        /// <summary>
        /// The view model of the current screen.
        /// </summary>
        public object CurrentViewModel
        {
            get { return _currentViewModel; }
        }

        public IList<PageStackEntry> BackStack
        {
            get { return _backStack; }
        }

        public IList<PageStackEntry> ForwardStack
        {
            get { return _forwardStack; }
        }

        public bool CanGoBack
        {
            get { return _backStack.Count > 0; }
        }

        public bool CanGoForward
        {
            get { return _forwardStack.Count > 0; }
        }

        public bool Navigate(Type sourcePageType)
        {
            return Navigate(sourcePageType, null, null);
        }

        public bool Navigate(Type sourcePageType, object parameter)
        {
            return Navigate(sourcePageType, parameter, null);
        }

        public void GoBack()
        {
            if (!CanGoBack)
            {
                return;
            }

            var entry = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);

            // The screen left by Back is closed; going forward again builds a new view model.
            ScreenExtensions.TryDeactivate(_currentViewModel, true);
            if (_current != null)
            {
                _forwardStack.Add(_current);
            }

            object viewModel;
            if (!_viewModels.TryGetValue(entry, out viewModel))
            {
                viewModel = CreateViewModel(entry.SourcePageType, null);
                InjectParameters(viewModel, entry.Parameter);
            }

            _viewModels.Remove(entry);
            Show(entry, viewModel, NavigationMode.Back);
        }

        public void GoForward()
        {
            if (!CanGoForward)
            {
                return;
            }

            var entry = _forwardStack[_forwardStack.Count - 1];
            _forwardStack.RemoveAt(_forwardStack.Count - 1);

            var viewModel = CreateViewModel(entry.SourcePageType, null);
            InjectParameters(viewModel, entry.Parameter);
            LeaveCurrent();
            Show(entry, viewModel, NavigationMode.Forward);
        }

        /// <summary>
        /// The stack lives in memory, so a resumed process finds it in place.
        /// </summary>
        public bool SuspendState()
        {
            return true;
        }

        /// <summary>
        /// Reports success only if a current screen survived.
        /// </summary>
        public bool ResumeState()
        {
            return _current != null;
        }

        #endregion

        /// <summary>
        /// Only counts as logged in when called from the registration page or one of MoreAuthPages.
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

        public bool Navigate(Type viewType, object parameter, string key)
        {
            Log.Debug($"Navigate: Page = {viewType}");

            var viewModel = CreateViewModel(viewType, key);
            if (viewModel == null)
            {
                Log.Error($"No view model was found for {viewType}");
                return false;
            }

            var viewModelType = viewModel.GetType();

            // In demo mode this throws for screens marked as not allowed, before any navigation starts.
            var successIfDemoMode = CheckDemoMode(viewModelType);

            var page = GetAttribute<PreLoginMarkerAttribute>(viewModelType);
            var canNavigate = page != null && page.CanNavigateWithoutAuth;

            if (!_isLogined && !canNavigate && !successIfDemoMode)
            {
                _nextViewType = viewType;
                _nextParameter = parameter;
                _nextKey = key;
                return Navigate(_settings.RegistrationPage, null, null);
            }

            InjectParameters(viewModel, parameter);
            LeaveCurrent();
            _forwardStack.Clear();
            Show(new PageStackEntry(viewType, parameter, null), viewModel, NavigationMode.New);

            // Arriving at the deferred target clears the history, so Back cannot return to the login pages.
            if (viewType == _nextViewType)
            {
                _nextViewType = null;
                _nextParameter = null;
                _nextKey = null;
                ClearBackStack();
            }

            return true;
        }

        public bool NavigateToViewModel<T>(object parameter = null, string navigationType = null)
        {
            var viewModelType = typeof(T);
            Log.Debug($"NavigateToViewModel: ViewModel = {viewModelType}");

            return Navigate(GetPageType(viewModelType), parameter, navigationType);
        }

        public bool NavigateToViewModelAndDeletePrevious<T>(object parameter = null, string navigationType = null)
        {
            var result = NavigateToViewModel<T>(parameter, navigationType);
            if (result && _backStack.Count >= 1)
            {
                RemoveBackEntry(_backStack.Count - 1);
            }

            return result;
        }

        public void NavigateToMenuViewModel(int pivotIndex = -1)
        {
            Log.Debug($"NavigateToMenuViewModel: pivotIndex = {pivotIndex}");

            _menuPivotIndex = pivotIndex;

            var pageEntry = _backStack.FirstOrDefault(x => x.SourcePageType == _settings.MenuPage);
            if (pageEntry == null)
            {
                Navigate(_settings.MenuPage);
                return;
            }

            TrimBackStackAbove(pageEntry);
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

        public void SafeGoBack(ViewAware callingViewModel)
        {
            if (_current == null)
            {
                GoBack();
            }

            if (callingViewModel != null && ReferenceEquals(_currentViewModel, callingViewModel))
            {
                GoBack();
            }
        }

        public void SafeGoBack(Page page)
        {
            if (_current == null)
            {
                GoBack();
            }

            if (page != null && CurrentSourcePageType == page.GetType())
            {
                GoBack();
            }
        }

        public void BackPressedHandler(BackPressedEventArgs e)
        {
            if (CanGoBack)
            {
                // A Caliburn frame adapter takes Back itself while it can go back; this service has
                // no frame, so it goes back here.
                GoBack();
                e.Handled = true;
                return;
            }

            e.Handled = true;

            if (SourcePageType == _settings.MainPage)
            {
                Application.Current.Exit();
            }
            else
            {
                NavigateToMainPage();
            }
        }

        /// <summary>
        /// Soft keeps history up to the menu page, or clears it all without one; Hard and above log
        /// out and return to main.
        /// </summary>
        public void Clean(CleaningState state)
        {
            foreach (var viewModel in _viewModels.Values.ToList())
            {
                (viewModel as ICleanable)?.Clean(state);
            }

            if (state == CleaningState.Soft)
            {
                _forwardStack.Clear();
                var pageEntry = _backStack.FirstOrDefault(x => x.SourcePageType == _settings.MenuPage);
                if (pageEntry == null)
                {
                    ClearBackStack();
                    return;
                }

                TrimBackStackAbove(pageEntry);
            }
            else if (state >= CleaningState.Hard)
            {
                NavigateToMainPage();
            }
        }

        private void NavigateToMainPage()
        {
            Log.Debug(nameof(NavigateToMainPage));

            // Leaving to the main page also logs the user out and drops any deferred target.
            _isLogined = false;
            _nextViewType = null;
            _nextParameter = null;
            _nextKey = null;
            _menuPivotIndex = -1;

            if (CurrentSourcePageType != _settings.MainPage)
            {
                Navigate(_settings.MainPage);
            }
        }

        private void LeaveCurrent()
        {
            if (_current == null)
            {
                return;
            }

            ScreenExtensions.TryDeactivate(_currentViewModel, false);
            _backStack.Add(_current);
            _viewModels[_current] = _currentViewModel;
        }

        private void Show(PageStackEntry entry, object viewModel, NavigationMode mode)
        {
            Log.Debug($"OnNavigated: Page = {entry.SourcePageType} NavigationMode = {mode}");

            _current = entry;
            _currentViewModel = viewModel;

            // The menu and the main page start a new history.
            if (entry.SourcePageType == _settings.MenuPage || entry.SourcePageType == _settings.MainPage)
            {
                ClearBackStack();
                _forwardStack.Clear();
            }

            if (entry.SourcePageType == _settings.MenuPage)
            {
                SetDataToMenuViewModel(viewModel);
            }

            AttachPage(entry.SourcePageType, viewModel);
            ScreenExtensions.TryActivate(viewModel);
        }

        /// <summary>
        /// As a Caliburn frame adapter does: the page of the screen is created, with the elements it
        /// renders, and attached before activation; a view model returned to keeps its page.
        /// </summary>
        private static void AttachPage(Type pageType, object viewModel)
        {
            var viewAware = viewModel as IViewAware;
            if (viewAware == null || viewAware.GetView() != null || pageType == viewModel.GetType())
            {
                return;
            }

            var constructor = pageType.GetConstructors().First();
            var elements = constructor.GetParameters().Select(x => Activator.CreateInstance(x.ParameterType)).ToArray();
            viewAware.AttachView(constructor.Invoke(elements));
        }

        private void TrimBackStackAbove(PageStackEntry pageEntry)
        {
            var index = _backStack.IndexOf(pageEntry);
            for (var i = _backStack.Count - 1; i > index; i--)
            {
                RemoveBackEntry(i);
            }
        }

        private void RemoveBackEntry(int index)
        {
            var entry = _backStack[index];
            _backStack.RemoveAt(index);
            _viewModels.Remove(entry);
        }

        private void ClearBackStack()
        {
            _backStack.Clear();
            _viewModels.Clear();
        }

        private void SetDataToMenuViewModel(object viewModel)
        {
            if (viewModel == null || _menuPivotIndex == -1)
            {
                return;
            }

            var property = ConventionManager.GetPropertyCaseInsensitive(viewModel.GetType(), "SelectedIndex");
            property?.SetValue(viewModel, _menuPivotIndex, null);
            _menuPivotIndex = -1;
        }

        /// <summary>
        /// True means the screen may be entered without login; demo screens are allowed unless marked false.
        /// </summary>
        private bool CheckDemoMode(Type viewModelType)
        {
            if (!_demoService.IsDemo)
            {
                return false;
            }

            var page = GetAttribute<DemoMarkerAttribute>(viewModelType);
            if (page != null && !page.CanGoToThisPageInDemoMode)
            {
                throw new DemoAccessDeniedException().OnUI();
            }

            return true;
        }

        private static T GetAttribute<T>(Type type) where T : Attribute
        {
            // The most derived marker comes first.
            return type.GetTypeInfo().GetCustomAttributes<T>(true).FirstOrDefault();
        }

        /// <summary>
        /// As a Caliburn frame adapter does: a dictionary sets the named properties, any other value
        /// goes to a Parameter property.
        /// </summary>
        private static void InjectParameters(object viewModel, object parameter)
        {
            var viewModelType = viewModel.GetType();

            var dictionary = parameter as IDictionary<string, object>;
            if (dictionary != null)
            {
                foreach (var pair in dictionary)
                {
                    SetProperty(viewModel, ConventionManager.GetPropertyCaseInsensitive(viewModelType, pair.Key), pair.Value);
                }

                return;
            }

            if (parameter != null)
            {
                SetProperty(viewModel, ConventionManager.GetPropertyCaseInsensitive(viewModelType, "Parameter"), parameter);
            }
        }

        private static void SetProperty(object target, PropertyInfo property, object value)
        {
            if (property == null || !property.CanWrite)
            {
                return;
            }

            var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !propertyType.GetTypeInfo().IsAssignableFrom(value.GetType().GetTypeInfo()))
            {
                value = propertyType.GetTypeInfo().IsEnum
                    ? Enum.Parse(propertyType, value.ToString())
                    : Convert.ChangeType(value, propertyType);
            }

            property.SetValue(target, value, null);
        }

        /// <summary>
        /// The page of a view model by the app's naming (XxxViewModel -> XxxPage); the view model type
        /// itself where the page is not part of the build.
        /// </summary>
        private static Type GetPageType(Type viewModelType)
        {
            var pageType = ViewLocator.LocateTypeForModelType(viewModelType, null, null);
            if (pageType != null)
            {
                return pageType;
            }

            var name = viewModelType.FullName.Replace(".ViewModels.", ".Pages.");
            if (name.EndsWith("ViewModel"))
            {
                name = name.Substring(0, name.Length - "ViewModel".Length) + "Page";
            }

            return viewModelType.GetTypeInfo().Assembly.GetType(name) ?? viewModelType;
        }

        /// <summary>
        /// The view model of a page by the app's naming (XxxPage/XxxView -> XxxViewModel); a view model
        /// type stands for itself.
        /// </summary>
        private static Type GetViewModelType(Type viewType)
        {
            if (viewType.Name.EndsWith("ViewModel"))
            {
                return viewType;
            }

            var viewModelType = ViewModelLocator.LocateTypeForViewType(viewType, false)
                                ?? ViewModelLocator.LocateTypeForViewType(viewType, true);
            if (viewModelType != null)
            {
                return viewModelType;
            }

            var name = viewType.FullName.Replace(".Pages.", ".ViewModels.");
            foreach (var suffix in new[] { "Page", "View" })
            {
                if (name.EndsWith(suffix))
                {
                    name = name.Substring(0, name.Length - suffix.Length) + "ViewModel";
                    break;
                }
            }

            return viewType.GetTypeInfo().Assembly.GetType(name);
        }

        /// <summary>
        /// With a key the keyed registration is taken; without one the registration that fits the
        /// login state (a pre-login model before login), else the first.
        /// </summary>
        private object CreateViewModel(Type viewType, string key)
        {
            var viewModelType = GetViewModelType(viewType);
            if (viewModelType == null)
            {
                return null;
            }

            if (key != null)
            {
                return IoC.GetInstance(viewModelType, key);
            }

            var instances = IoC.GetAllInstances(viewModelType)?.ToList();
            if (instances == null || instances.Count == 0)
            {
                return IoC.GetInstance(viewModelType, null);
            }

            foreach (var instance in instances)
            {
                var item = GetAttribute<PreLoginMarkerAttribute>(instance.GetType());
                var logined = item != null && item.CanNavigateWithoutAuth;
                if (_isLogined == !logined)
                {
                    return instance;
                }
            }

            return instances.FirstOrDefault();
        }
    }

    public class NavigationSettings
    {
        public NavigationSettings()
        {
            MoreAuthPages = new List<Type>();
        }

        public Type MainPage { get; set; }

        public Type MenuPage { get; set; }

        public Type RegistrationPage { get; set; }

        public List<Type> MoreAuthPages { get; set; }
    }
}
