// Stand-in for Caliburn.Micro's WinRT bootstrapper CaliburnApplication (an Application the app derives from):
// Initialize hooks the application's Resuming, Suspending and UnhandledException events, runs Configure and points
// IoC at GetInstance/GetAllInstances/BuildUp; PrepareViewFirst makes the root frame (CreateApplicationFrame) and hands
// it to PrepareViewFirst(Frame); DisplayRootView navigates the root frame to the first page and puts the frame in the
// window. Also MessageBinder.SpecialValues, the table of $-values an action message may pass to its method.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Caliburn.Micro
{
    public abstract class CaliburnApplication : Application
    {
        private bool _isInitialized;

        protected Frame RootFrame { get; private set; }

        protected void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            PrepareApplication();
            Configure();

            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;
        }

        protected virtual void PrepareApplication()
        {
            Resuming += OnResuming;
            Suspending += OnSuspending;
            UnhandledException += OnUnhandledException;
        }

        protected virtual void Configure()
        {
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        /// <summary>
        /// Makes the root frame once and hands it to PrepareViewFirst(Frame), where the navigation service is set up.
        /// </summary>
        protected void PrepareViewFirst()
        {
            if (RootFrame != null)
            {
                return;
            }

            RootFrame = CreateApplicationFrame();
            PrepareViewFirst(RootFrame);
        }

        protected virtual void PrepareViewFirst(Frame rootFrame)
        {
        }

        protected virtual Frame CreateApplicationFrame()
        {
            return new Frame();
        }

        protected void DisplayRootView(Type viewType, object parameter = null)
        {
            Initialize();
            PrepareViewFirst();

            RootFrame.Navigate(viewType, parameter);

            if (Window.Current.Content == null)
            {
                Window.Current.Content = RootFrame;
            }

            Window.Current.Activate();
        }

        protected void DisplayRootView<T>(object parameter = null)
        {
            DisplayRootView(typeof(T), parameter);
        }

        protected virtual void OnResuming(object sender, object e)
        {
        }

        protected virtual void OnSuspending(object sender, SuspendingEventArgs e)
        {
        }

        protected virtual void OnUnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e)
        {
        }
    }

    /// <summary>
    /// What an action message knows when it invokes its method: the event's arguments, the element and its data.
    /// </summary>
    public class ActionExecutionContext
    {
        public object EventArgs { get; set; }

        public FrameworkElement Source { get; set; }

        public object Target { get; set; }
    }

    public static class MessageBinder
    {
        /// <summary>
        /// The values an action message's parameter may name with "$" (lower case), each made from the context.
        /// </summary>
        public static readonly Dictionary<string, Func<ActionExecutionContext, object>> SpecialValues =
            new Dictionary<string, Func<ActionExecutionContext, object>>
            {
                { "$eventargs", c => c.EventArgs },
                { "$datacontext", c => c.Source?.DataContext },
                { "$source", c => c.Source }
            };
    }
}
