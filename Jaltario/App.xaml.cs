/*
 * Bootstraps the Caliburn.Micro phone application and routes its lifecycle events through one
 * SimpleContainer. Configure sets up the static services, the view and view-model naming rules and
 * the extra message-binder values, fills the container and starts deleting temporary files;
 * PrepareViewFirst(Frame) then binds the navigation service to the root frame. OnLaunched either
 * restores suspended navigation or shows MainPage, loads cached configurations and passes any
 * launch payload to a push handler. The suspend, resume and hardware Back handlers rely on that
 * navigation service and container. Unhandled exceptions go through TryHandleException, which maps
 * known types to logout, reset or status messages, and the rest are reported to analytics.
 */
using Jaltario.Common.Configuration;
using Jaltario.Common;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Components;
using Jaltario.Components.Controls;
using Jaltario.Components.Navigators;
using Jaltario.Core;
using Jaltario.Core.Crypto;
using Jaltario.Core.Exceptions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Requests.Erib.Exceptions;
using Jaltario.Requests.Ufs.Exceptions;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands;
using Jaltario.Strings;
using Jaltario.Utils;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.Phone.UI.Input;
using System.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Caliburn.Micro;

namespace Jaltario
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : CaliburnApplication
    {
        /// <summary>
        /// Created in Configure; every later lookup, including Caliburn's GetInstance and BuildUp
        /// overrides below, resolves through this container.
        /// </summary>
        private SimpleContainer _container;
        /// <summary>
        /// Assigned in PrepareViewFirst(Frame) and used by launch, suspend and Back handling, so it
        /// is null until the root frame is prepared.
        /// </summary>
        private IAdvancedNavigationService _navigationService;

        #region sec

        /// <summary>
        /// async void, so Configure starts the deletion of the "Temp" directory without waiting for
        /// it to finish.
        /// </summary>
        private async void CleanTempFiles()
        {
            await _container.GetInstance<IStorageFilesService>()?.DeleteDirectoryAsync("Temp");
        }

        #endregion

        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            InitializeComponent();
            // Subscribed once in the constructor, so every hardware Back press in the app's
            // lifetime reaches BackPressedHandler first.
            HardwareButtons.BackPressed += BackPressedHandler;
        }

        protected override void Configure()
        {
            // The static facades are configured before anything else so that the code that follows
            // can log, localize and dispatch.
            Log.Configure(new LoggerService());

            LocalizeStrings.Configure(new WindowsPhoneResourceManager());
            PlatformDispatcher.Configure(new XamlDispatcher());            
            MD5Helper.Configure(new WP81MD5Helper());

            // With these rules a view such as Pages.MainPage pairs with ViewModels.MainViewModel,
            // because the "Page" suffix is dropped from the view-model name.
            var configuration = new TypeMappingConfiguration {
                DefaultSubNamespaceForViewModels = "ViewModels",
                DefaultSubNamespaceForViews = "Pages",
                ViewModelSuffix = "ViewModel",
                ViewSuffixList = { "View", "Page" },
                IncludeViewSuffixInViewModelNames = false
            };
            // Both locators get the same mapping so lookup works from view to view model and back.
            ViewLocator.ConfigureTypeMappings(configuration);
            ViewModelLocator.ConfigureTypeMappings(configuration);

            // "$key" passes only the pressed key, while "$selectedItems" passes the whole
            // SelectionChangedEventArgs rather than just the items.
            MessageBinder.SpecialValues.Add("$key", c => ((KeyRoutedEventArgs)c.EventArgs).Key);
            MessageBinder.SpecialValues.Add("$selectedItems", c => (SelectionChangedEventArgs)c.EventArgs);

            // Регистрация обработчиков для других контролов
            MessageBinder.SpecialValues.Add("$selectedContact", c => (ContactSelectedEventArgs)c.EventArgs);
            // Each cast assumes the event raised by the bound control carries that exact args
            // type; any other type fails the cast.
            MessageBinder.SpecialValues.Add("$selectedPayment", c => (PaymentItemSelectedEventArgs)c.EventArgs);
            MessageBinder.SpecialValues.Add("$itemsSourceUpdated", c => (ListViewItemsSourceUpdatedEventArgs)c.EventArgs);


            // Configure service container
            _container = ContainerHelper.Create();
            // Singletons and pages are registered before PrepareViewFirst, because the navigation
            // service built from the frame resolves its pages from this container.
            ContainerHelper.ConfigureSingletons(_container);
            ContainerHelper.ConfigurePages(_container);
            PrepareViewFirst();

            ContainerHelper.ConfigureTutorials(_container);
            ContainerHelper.ConfigureGeneralGroups(_container);
            // The navigator gets a child container, so what it registers stays out of the main
            // container while it can still resolve the main container's registrations.
            OperationHistoryNavigator.Init(_container.CreateChildContainer());

            // Runs last because it resolves the storage service from the configured container.
            CleanTempFiles();
        }

        #region navservice

        /// <summary>
        /// Creates the host process' UI content
        /// </summary>
        /// <returns>A <see cref="Frame"/></returns>
        protected override Frame CreateApplicationFrame()
        {
            var frame = base.CreateApplicationFrame();
            // The template is looked up by key in the application resources.
            frame.Template = (ControlTemplate)Current.Resources["AdvancedFrameTemplate"];
            // Stops the system text-size setting from scaling text in this frame.
            frame.IsTextScaleFactorEnabled = false;

            return frame;
        }

        protected override void PrepareViewFirst(Frame rootFrame)
        {
            // The returned service is kept for OnLaunched, OnSuspending and BackPressedHandler.
            _navigationService = ContainerHelper.RegistrateNavigationService(_container, rootFrame);
            ContainerHelper.RegistrateBlockKeyboardTransformService(_container, rootFrame);
        }
        #endregion

        #region LaunchActivate 

        protected override async void OnLaunched(LaunchActivatedEventArgs args)
        {
            var previousState = args.PreviousExecutionState;
            // The free-space check runs only on a cold start, not after suspension or termination.
            if (previousState == ApplicationExecutionState.NotRunning)
            {
                await DiskSpaceHelper.CheckFreeSpace();
            }

            // Initialize performs the framework setup, including Configure, so _container exists
            // before it is used below.
            Initialize();

            if (previousState != ApplicationExecutionState.Running)
            {
                // ResumeState is attempted only after a suspension; if it returns false, or the
                // app was not suspended, the app builds a fresh MainPage as it does on a cold
                // start.
                if (previousState == ApplicationExecutionState.Suspended && _navigationService.ResumeState())
                {
                    // Работа с мфмс пушами
                    var service = _container.GetInstance<IPushService>();
                    service?.PrepareMassages();
                }
                else
                {
                    // при развороте создается новый фрейм, где в сетуп не определено многое: ориентация, стейт бара и т.д.
                    await _container.GetInstance<ICapabilitiesService>()?.SetupSystemCapabilities();
                    // Replaces the frame content with MainPage as the root view.
                    DisplayRootView<Pages.MainPage>();
                }

            }

            // The configuration and the permissions of the last session, until sign-in loads them: the chat a push
            // opens and the menu's sections are chosen from them.
            await _container.GetInstance<IAppConfigurations>().LoadCache();
            await _container.GetInstance<IUserConfigurations>().LoadCache();

            // пробуем обработать пуш при любом запуске
            HandlePush(args.Arguments, previousState);
        }

        /// <summary>
        /// An empty launch string means a plain launch with no push, so nothing is handled.
        /// </summary>
        private void HandlePush(string launchString, ApplicationExecutionState prevState)
        {
            if (string.IsNullOrEmpty(launchString))
            {
                return;
            }

            Log.Debug($"We get Toast Notification {launchString}");

            // A non-empty launch argument is read as the JSON of a LocalPush.
            var push = JsonConvert.DeserializeObject<LocalPush>(launchString);
            // Any start other than from the Running state counts as started by the push; for
            // example, a tap from the Suspended state sets it to true.
            push.AppStartByPush = (prevState != ApplicationExecutionState.Running);

            // получили пуш и открыли приложение
            // получили пуш и нажали переход без закрытия
            // показали снекбар, закрыли и нажали на переход
            PushHandlerFactory.Instance.Get(push).Handle();
        }

        /// <summary>
        /// Handles non-launch activations; continuation activations additionally deliver a picker
        /// or dialog result to a page.
        /// </summary>
        protected override async void OnActivated(IActivatedEventArgs e)
        {
            base.OnActivated(e);
                      


            var continuationManager = new ContinuationManager();            

            // State is restored before Continue so the page receiving the continuation already has
            // its saved state.
            await RestoreStatusAsync(e.PreviousExecutionState);

            Continue(continuationManager, e as IContinuationActivatedEventArgs);

            // Ensure the current window is active
            Window.Current.Activate();
        }

        /// <summary>
        /// Only a Terminated app has saved state to restore; a SuspensionManagerException leaves
        /// the app starting with no restored state.
        /// </summary>
        private async Task RestoreStatusAsync(ApplicationExecutionState previousExecutionState)
        {
            if (previousExecutionState == ApplicationExecutionState.Terminated)
            {
                try
                {
                    await SuspensionManager.RestoreAsync();
                }
                catch (SuspensionManagerException)
                {
                    // Something went wrong restoring state.
                    // Assume there is no state and continue
                }
            }
        }

        private void Continue(ContinuationManager continuationManager, IContinuationActivatedEventArgs continuationEventArgs)
        {
            if (continuationEventArgs == null)
                // Зпуск не из continuation так как в этом случае eventArgs будет не null
                return;

            // контрол может не оказаться на вершине стека транзакций. Чтобы не упасть в exception пробуем в трае обработать
            try
            {
                // Any exception from delivering the continuation is swallowed and activation goes
                // on.
                continuationManager.Continue(continuationEventArgs, RootFrame);

            }
            catch
            {
                return;
            }

        }

        #endregion

        #region global hook
        protected override void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // Saves navigation state that OnLaunched later restores with ResumeState after a
            // suspension.
            _navigationService.SuspendState();
        }

        protected override void OnResuming(object sender, object e)
        {
            var service = _container.GetInstance<ISessionTimer>();
            // The null-conditional call skips the resume when no session timer is registered.
            service?.Resume();
        }

        /// <summary>
        /// Order matters: an open calculator pane consumes Back first, then subscribers to the
        /// message may set Handled, and only an unhandled press reaches the navigation service.
        /// </summary>
        private void BackPressedHandler(object sender, BackPressedEventArgs e)
        {
            var controlCalculator = CalculatorInputPane.Instance;
            if (controlCalculator != null && controlCalculator.IsCalculatorPaneOpen)
            {
                // Moving focus to the page takes it away from the calculator input; IsTabStop must
                // be true for a Page to accept focus.
                var page = (Window.Current.Content as Frame)?.Content as Page;

                if (page != null)
                {
                    page.IsTabStop = true;
                    page.Focus(FocusState.Pointer);
                }

                // Marking the press handled keeps Back from navigating while the pane is closing.
                e.Handled = true;
                return;
            }

            var aggregator = _container.GetInstance<IEventAggregator>();
            // Subscribers receive the original args and can set Handled to stop navigation.
            aggregator?.PublishOnUIThread(new BackPressedMessage(e));

            if (!e.Handled)
            {
                _navigationService.BackPressedHandler(e);
            }
        }

        #endregion

        #region exception handling

        /// <summary>
        /// Known exception types are handled and swallowed, COM exceptions are logged and
        /// swallowed, and everything else is reported with Handled left false.
        /// </summary>
        protected override void OnUnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            Exception exception = e.Exception;
            var exceptionList = exception.InnerExceptions().ToList();

            // The stored last exception is read once and cleared, so a later event never sees a
            // stale value.
            var lastException = Common.Extensions.ExceptionExtensions.LastException;
            Common.Extensions.ExceptionExtensions.LastException = null;

            if (TryHandleException(exception))
            {
                e.Handled = true;
                return;
            }

            if (exceptionList.OfType<COMException>().Any())
            {
                e.Handled = true;
                _container.GetInstance<IAnalyticsManager>()?.SendError("COMException", exception);
                Log.Debug(e.Message, exception);
                return;
            }

            // Matches only the exact System.Exception type, not subclasses; such an exception has
            // no type to dispatch on, so the stored last exception is checked instead.
            var bareException = exceptionList.FirstOrDefault(x => x.GetType() == typeof(Exception));
            if (bareException != null)
            {
                if (TryHandleException(lastException))
                {
                    e.Handled = true;
                    _container.GetInstance<IAnalyticsManager>().SendError("handled System.Exception", lastException);
                    return;
                }

                // This case is not marked handled and also falls through to SendException below.
                _container.GetInstance<IAnalyticsManager>().SendError("System.Exception", lastException);
            }

            _container.GetInstance<IAnalyticsManager>().SendException(exception);
        }

        /// <summary>
        /// The checks run in a fixed order and the first matching type wins; a match returns true,
        /// and false tells the caller to report the exception.
        /// </summary>
        private bool TryHandleException(Exception exception)
        {
            var exceptionList = exception.InnerExceptions().ToList();

            // это исключение имеет смысл только при реализации логики вернуться в предыдущий шаг
            if (exceptionList.OfType<RequestCanceledException>().Any()) return true;

            // для неавторизованных пользователей исключение не имеет смысла
            if (exceptionList.OfType<AccessDeniedException>().Any()) return true;

            if (exceptionList.OfType<DemoAccessDeniedException>().Any())
            {
                var service = _container.GetInstance<IDemoService>();
                service.ShowDemoModeBlockMessage();
                return true;
            }

            // если у пользователя есть доступ, а нам возвращаемый сессионный ключ exception.UnAuthException, 
            // то выкинуть пользователя в логаут
            if (exceptionList.OfType<UnAuthException>().Any())
            {
                var service = _container.GetInstance<ICleaningManager>();
                service.Clean(CleaningState.LogOut);
                return true;
            }

            // UFS недоступна.
            if (exceptionList.OfType<ServiceUnavailableUfsException>().Any())
            {
                var service = _container.GetInstance<IUfsAuthService>();
                // Resets the UFS authentication before the status message and navigation below.
                service.Reset();


                var statusMessegeService = _container.GetInstance<IStatusMessageService>();
                // The status with Code -4 is queued without awaiting, then navigation goes to the
                // menu or main page.
                statusMessegeService.SetDataToShowAsync(new Status { Code = -4});
                       

                var advancedNavigationService = _container.GetInstance<IAdvancedNavigationService>();
                advancedNavigationService.NavigateToMenuOrMain();

                return true;
            }

            // Перед показом страницы неавторизованного пользователя, показываем снекбар об обновилении приложения
            if (exceptionList.OfType<ResetAppException>().Any())
            {
                var service = _container.GetInstance<ICleaningManager>();
                // Cleaning runs first; the status of the first ResetAppException in the list is
                // queued to show after the page reloads.
                service.Clean(CleaningState.AppUpdated);

                // данные показываем после перезагрузки страницы
                var responseStatus = exceptionList.OfType<ResetAppException>().First().ResponseStatus;
                var statusMessegeService = _container.GetInstance<IStatusMessageService>();
                statusMessegeService.SetDataToShowAsync(responseStatus);
                
                return true;
            }

           return false;
        }

        /// <summary>
        /// Calls compile only in DEBUG builds; without a container it falls back to a new
        /// MessageDialogService, and any type other than the two not-implemented kinds is logged as
        /// fatal and exits the app.
        /// </summary>
        [Conditional("DEBUG")]
        private async void HandleExceptionOnDebug(Exception exception, string message)
        {
            var exceptionList = exception.InnerExceptions().ToList();
            IMessageDialogService messageDialogService = _container?.GetInstance<IMessageDialogService>() ?? new MessageDialogService();

            if (exceptionList.OfType<NotImplementedException>().Any())
            {
                await messageDialogService.ShowMessage("NotImplementedException:\n\n" + exception);
            }
            else if (exceptionList.OfType<NotImplementedForStandException>().Any())
            {
                await messageDialogService.ShowMessage("NotImplementedForStandException:\n\n" + exception);
            }
            else
            {
                Log.Fatal(message, exception);
                await messageDialogService.ShowMessage(exception.ToString());
                Application.Current.Exit();
            }
        }
        #endregion

        protected override object GetInstance(Type service, string key)
        {
            // Caliburn's lookups go to the container; a null result becomes an exception instead
            // of being returned.
            var instance = _container.GetInstance(service, key);
            if (instance != null)
                return instance;

            throw new Exception("Could not locate any instances.");
        }

        protected override System.Collections.Generic.IEnumerable<object> GetAllInstances(Type service)
        {
            // Every registration for the service type comes from the same container.
            return _container.GetAllInstances(service);
        }

        protected override void BuildUp(object instance)
        {
            // Fills the dependencies of an existing instance from the container.
            _container.BuildUp(instance);
        }
    }
}
