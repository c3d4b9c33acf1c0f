// Stand-in for Caliburn.Micro's WinRT navigation over a Frame: FrameAdapter (the INavigationService that follows the
// frame: the screen left is deactivated, the page navigated to is bound to its view model through the view-model
// locator, with the navigation parameter injected, and activated; the hardware Back button goes back while the frame
// can), CachingFrameAdapter (the view models of the pages in the back stack are kept, so Back returns to the same
// screen) and ViewModelBinder.Bind.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Caliburn.Micro
{
    public class FrameAdapter : INavigationService
    {
        private readonly Frame _frame;

        public FrameAdapter(Frame frame, bool treatViewAsLoaded = false)
        {
            _frame = frame;
            _frame.Navigating += OnNavigating;
            _frame.Navigated += OnNavigated;
            HardwareButtons.BackPressed += OnBackPressed;
        }

        public Type SourcePageType
        {
            get { return _frame.SourcePageType; }
            set { _frame.SourcePageType = value; }
        }

        public Type CurrentSourcePageType => _frame.CurrentSourcePageType;

        public object CurrentParameter { get; protected set; }

        public IList<PageStackEntry> BackStack => _frame.BackStack;

        public IList<PageStackEntry> ForwardStack => _frame.ForwardStack;

        public virtual bool CanGoBack => _frame.CanGoBack;

        public virtual bool CanGoForward => _frame.CanGoForward;

        public virtual bool Navigate(Type sourcePageType)
        {
            return _frame.Navigate(sourcePageType);
        }

        public virtual bool Navigate(Type sourcePageType, object parameter)
        {
            return _frame.Navigate(sourcePageType, parameter);
        }

        public virtual void GoBack()
        {
            _frame.GoBack();
        }

        public virtual void GoForward()
        {
            _frame.GoForward();
        }

        /// <summary>
        /// The frame's state lives in memory here, so a resumed process finds it in place.
        /// </summary>
        public virtual bool SuspendState()
        {
            return true;
        }

        public virtual bool ResumeState()
        {
            return _frame.CurrentSourcePageType != null;
        }

        /// <summary>
        /// The screen left is deactivated; it is closed when left by Back.
        /// </summary>
        protected virtual void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            var view = _frame.Content as FrameworkElement;
            ScreenExtensions.TryDeactivate(view?.DataContext, e.NavigationMode == NavigationMode.Back);
        }

        protected virtual void OnNavigated(object sender, NavigationEventArgs e)
        {
            if (e.Content == null)
            {
                return;
            }

            var view = e.Content as Page;
            if (view == null)
            {
                throw new ArgumentException("View '" + e.Content.GetType().FullName + "' should inherit from Page or one of its descendents.");
            }

            CurrentParameter = e.Parameter;
            BindViewModel(view);
        }

        protected virtual void BindViewModel(DependencyObject view, object viewModel = null)
        {
            viewModel = viewModel ?? ViewModelLocator.LocateForView(view);
            if (viewModel == null)
            {
                return;
            }

            TryInjectParameters(viewModel, CurrentParameter);
            ViewModelBinder.Bind(viewModel, view, null);
            ScreenExtensions.TryActivate(viewModel);
        }

        /// <summary>
        /// A dictionary sets the view model's properties of those names; any other value goes to its Parameter property.
        /// </summary>
        protected virtual void TryInjectParameters(object viewModel, object parameter)
        {
            var dictionary = parameter as IDictionary<string, object>;
            var pairs = dictionary ?? (parameter == null ? null : new Dictionary<string, object> { { "Parameter", parameter } });
            foreach (var pair in pairs ?? new Dictionary<string, object>())
            {
                var property = viewModel.GetType().GetPropertyCaseInsensitive(pair.Key);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }

                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var value = pair.Value;
                if (value != null && !type.IsInstanceOfType(value))
                {
                    value = type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type);
                }

                property.SetValue(viewModel, value);
            }
        }

        private void OnBackPressed(object sender, BackPressedEventArgs e)
        {
            if (e.Handled || !CanGoBack)
            {
                return;
            }

            e.Handled = true;
            GoBack();
        }
    }

    public class CachingFrameAdapter : FrameAdapter
    {
        // The view models of the back stack's pages, in its order (the entries beside them).
        private readonly List<object> viewModelBackStack = new List<object>();
        private readonly List<PageStackEntry> _entries = new List<PageStackEntry>();
        private readonly Frame _frame;
        private object _leaving;
        private object _returning;

        public CachingFrameAdapter(Frame frame, bool treatViewAsLoaded = false)
            : base(frame, treatViewAsLoaded)
        {
            _frame = frame;
        }

        protected override void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            Forget();
            var current = (_frame.Content as FrameworkElement)?.DataContext;
            _leaving = e.NavigationMode == NavigationMode.Back ? null : current;
            _returning = null;
            if (e.NavigationMode == NavigationMode.Back && BackStack.Count > 0)
            {
                var index = _entries.IndexOf(BackStack[BackStack.Count - 1]);
                _returning = index < 0 ? null : viewModelBackStack[index];
            }

            base.OnNavigating(sender, e);
        }

        protected override void OnNavigated(object sender, NavigationEventArgs e)
        {
            if (e.NavigationMode == NavigationMode.Back && _returning != null && e.Content is Page)
            {
                CurrentParameter = e.Parameter;
                BindViewModel((Page)e.Content, _returning);
                return;
            }

            base.OnNavigated(sender, e);
        }

        protected override void BindViewModel(DependencyObject view, object viewModel = null)
        {
            // The page left forwards is the newest entry of the back stack: its view model is kept with it.
            if (_leaving != null && BackStack.Count > 0 && !_entries.Contains(BackStack[BackStack.Count - 1]))
            {
                _entries.Add(BackStack[BackStack.Count - 1]);
                viewModelBackStack.Add(_leaving);
            }

            _leaving = null;
            Forget();
            base.BindViewModel(view, viewModel);
        }

        /// <summary>
        /// A view model returned to already holds its parameters.
        /// </summary>
        protected override void TryInjectParameters(object viewModel, object parameter)
        {
            if (!ReferenceEquals(viewModel, _returning))
            {
                base.TryInjectParameters(viewModel, parameter);
            }
        }

        /// <summary>
        /// Drops the view models whose entries left the back stack.
        /// </summary>
        private void Forget()
        {
            for (var i = _entries.Count - 1; i >= 0; i--)
            {
                if (!BackStack.Contains(_entries[i]))
                {
                    _entries.RemoveAt(i);
                    viewModelBackStack.RemoveAt(i);
                }
            }
        }
    }

    public static class ViewModelBinder
    {
        /// <summary>
        /// The view's data context becomes the view model, and the view model gets the view attached.
        /// </summary>
        public static void Bind(object viewModel, DependencyObject view, object context)
        {
            var element = view as FrameworkElement;
            if (element != null)
            {
                element.DataContext = viewModel;
            }

            (viewModel as IViewAware)?.AttachView(view, context);
        }
    }
}
