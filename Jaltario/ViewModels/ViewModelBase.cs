/*
 * Base screen for view models: it resolves shared services from the IoC container when
 * constructed, sets a white status bar with black text on each activation, and offers Set, which
 * writes a backing field and raises change notification only when the value actually differs.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Windows.UI;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Core;
using Jaltario.Utils;
using Jaltario.Utils.ExtensionMethods;

namespace Jaltario.ViewModels
{
    [PreLoginMarker(false)]
    public class ViewModelBase : Screen
    {
        public bool CanGoBack
        {
            // Reads straight through to the navigation service, so no change notification is
            // raised when the value changes.
            get { return NavigationService.CanGoBack; }
        }

        protected ViewModelBase()
        {
            // Services are resolved in the constructor, so they must be registered in the
            // container before any derived view model is created.
            NavigationService = IoC.Get<IAdvancedNavigationService>();
            AnalyticsManager = IoC.Get<IAnalyticsManager>();
            SystemComponentsManager = IoC.Get<ISystemComponentsManager>();
            DemoService = IoC.Get<IDemoService>();
        }

        protected readonly IAdvancedNavigationService NavigationService;
        protected readonly IAnalyticsManager AnalyticsManager;
        protected readonly ISystemComponentsManager SystemComponentsManager;
        protected readonly IDemoService DemoService;


        protected override void OnActivate()
        {
            base.OnActivate();
            // Runs on every activation, so returning to a screen restores its colors; subclasses
            // override SetStatusBarColors to choose others.
            SetStatusBarColors();
        }

        public virtual void SetStatusBarColors()
        {
            SystemComponentsManager.SetStatusBarBackgroundColor(Colors.White.ToString());
            SystemComponentsManager.SetStatusBarForegroundColor(Colors.Black.ToString());
        }

        /// <summary>
        /// Установить значения свойства и уведомить систему об изменении
        /// </summary>
        /// <typeparam name="T">Тип свойства</typeparam>
        /// <param name="storage">Поле</param>
        /// <param name="value">Значение</param>
        /// <param name="propertyName">Имя свойства</param>
        protected virtual bool Set<T>(ref T storage, T value, [CallerMemberName]string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                // An explicitly passed empty string is rejected too, not only null.
                throw new System.ArgumentNullException("propertyName");
            }

            // Equal values return false with no notification, so bindings are not refreshed for
            // no-op writes.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            NotifyOfPropertyChange(propertyName);
            return true;
        }
    }
}
