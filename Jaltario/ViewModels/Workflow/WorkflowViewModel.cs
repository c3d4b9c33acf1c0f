/*
 * Runs a multi-screen server workflow inside a popup-loading page. On activation it loads products
 * and starts a flow through the workflow service, then turns each returned step into screen view
 * models, buttons and hidden events. User actions (buttons, the back message, events raised by
 * fields, periodic auto updates) send the collected field values back to the service.
 * HandlerServerRequestAsync maps each response type to a new step, a message, a validation
 * highlight or navigation away. Per-step state (screens, buttons, hidden events, field values and
 * the working cancellation token) is torn down by CleanCurrentStep before a new step is set, so
 * replies to requests made for an old step are dropped. Analytics events are built from the flow
 * type, the current flow id and the screen's event name.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Components;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Validation.Manager;
using Jaltario.Interfaces;
using Jaltario.Pages.Workflow;
using Jaltario.RequestManagers.Ufs;
using Jaltario.ViewModels.Map;
using Jaltario.ViewModels.Payments.DepositOpening;
using Jaltario.ViewModels.Workflow.Fields;
using Jaltario.ViewModels.Workflow.Screens;
using Jaltario.Workflow;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Workflow
{
    /// <summary>
    /// Receives BackPressedMessage through the event aggregator only while active, because
    /// OnActivate subscribes and OnDeactivate unsubscribes.
    /// </summary>
    public class WorkflowViewModel : PopupLoadingViewModel, Caliburn.Micro.IHandle<BackPressedMessage>
    {
        private readonly IWorkflowService _service;
        private readonly IWorkflowConverter _converter;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageDialogService _messageDialog;
        private readonly ICleaningManager _cleaningManager;
        private readonly IProductsManager _productsManager;
        private readonly ICallToJaltarioService _callToJaltarioService;
        /// <summary>
        /// Supplies FlowType and StartContent to StartWorkflowAsync and the flow prefix for
        /// analytics; both read it without a null check, so it must be set before activation.
        /// </summary>
        private WorkflowParametrs _parameter;
        /// <summary>
        /// Value container produced by the converter together with the screens; SetStep fills it
        /// and CleanCurrentStep clears it, and GetSendData reads it for every event sent.
        /// </summary>
        private FieldValueContainer _fieldValues;
        /// <summary>
        /// Index into ScreensForStep; CurrentScreen indexes with it without a bounds check, so it
        /// must stay below the screen count.
        /// </summary>
        private int _screenIndex;
        private HiddenEventData _hiddenUpdate;
        private HiddenEventBackData _hiddenBack;
        private ObservableCollection<ButtonViewModel> _buttons;
        /// <summary>
        /// Flow id from the last Success response; while it is null or empty every analytics
        /// overload returns without sending.
        /// </summary>
        private string _currentFlow;
        /// <summary>
        /// Replaced on every CleanCurrentStep; each request and auto-update loop captures the token
        /// current when it starts, so cancelling it on a step change or deactivation makes their
        /// results be ignored.
        /// </summary>
        private CancellationTokenSource _workingCancellationToken;
        /// <summary>
        /// Recreated each time a screen is shown; later Click events go through it instead of the
        /// plain analytics manager.
        /// </summary>
        private IAnalyticsEventManager _analyticsManagerWithTimeSpent;
        public WorkflowParametrs Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                if (object.Equals(_parameter, value))
                {
                    return;
                }
                _parameter = value;
                NotifyOfPropertyChange("Parameter");
            }
        }

        /// <summary>
        /// Screens of the current step, cleared and refilled in place; CleanCurrentStep and SetStep
        /// raise change notifications for it explicitly.
        /// </summary>
        public ObservableCollection<WorkflowScreenViewModel> ScreensForStep { get; }

        public int ScreenIndex
        {
            get
            {
                return _screenIndex;
            }
            set
            {
                // Title, Description, Fields and Buttons are all derived from CurrentScreen, so
                // they are re-notified here. This, the Show analytics and the button refresh run
                // even when the value is unchanged, so SetStep's reset to 0 still refreshes them
                // when the index was already 0.
                Set(ref _screenIndex, value);
                NotifyOfPropertyChange(() => Title);
                NotifyOfPropertyChange(() => Description);
                NotifyOfPropertyChange(() => Fields);
                NotifyOfPropertyChange(() => Buttons);

                ShowScreen(CurrentScreen);

                UpdateButtons();
            }
        }

        public WorkflowScreenViewModel CurrentScreen
        {
            get
            {
                // Null only when there are no screens, for example between CleanCurrentStep and
                // the next SetStep.
                return ScreensForStep.Count == 0 ? null : ScreensForStep[ScreenIndex];
            }
        }

        public ObservableCollection<IFieldViewModel> Fields
        {
            get
            {
                return CurrentScreen?.Fields;
            }
        }

        public string Title
        {
            get
            {
                // Upper-cased for display; a missing screen or title gives null.
                return CurrentScreen?.Title?.ToUpper();
            }
        }

        public string Description
        {
            get
            {
                return CurrentScreen?.Description;
            }
        }

        public bool IsHiddenUpdate
        {
            get
            {
                // True when the current step declared an Update event that was not turned into a
                // button.
                return HiddenUpdate != null;
            }
        }

        public HiddenEventData HiddenUpdate
        {
            get
            {
                return _hiddenUpdate;
            }
            set
            {
                if (object.Equals(_hiddenUpdate, value)) return;

                _hiddenUpdate = value;

                NotifyOfPropertyChange("IsHiddenUpdate");
                NotifyOfPropertyChange("HiddenUpdate");
            }
        }

        public HiddenEventBackData HiddenBack
        {
            get
            {
                return _hiddenBack;
            }
            set
            {
                if (object.Equals(_hiddenBack, value))
                {
                    return;
                }
                _hiddenBack = value;
                NotifyOfPropertyChange("HiddenBack");
            }
        }

        public ObservableCollection<ButtonViewModel> Buttons
        {
            get
            {
                return _buttons;
            }
            // Assigned once in the constructor; later changes go through Clear and Add on the same
            // collection.
            protected set
            {
                if (object.Equals(_buttons, value))
                {
                    return;
                }
                _buttons = value;
                NotifyOfPropertyChange("Buttons");
            }
        }

        /// <summary>
        /// Creates the collections and the first cancellation token; Parameter is not set here and
        /// must be assigned by the caller before activation.
        /// </summary>
        public WorkflowViewModel(IWorkflowService service, IWorkflowConverter converter, IEventAggregator eventAggregator, ICleaningManager cleaningManager, IMessageDialogService messageDialog, IProductsManager productsManager, ICallToJaltarioService callToJaltarioService)
        {
            _service = service;
            _converter = converter;
            ScreensForStep = new ObservableCollection<WorkflowScreenViewModel>();
            _eventAggregator = eventAggregator;
            _messageDialog = messageDialog;
            _cleaningManager = cleaningManager;
            Buttons = new ObservableCollection<ButtonViewModel>();
            _workingCancellationToken = new CancellationTokenSource();
            _productsManager = productsManager;
            _callToJaltarioService = callToJaltarioService;
        }

        /// <summary>
        /// Cancelling the token makes any pending request return false and ends the auto-update
        /// loop.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            _eventAggregator.Unsubscribe(this);

            _workingCancellationToken?.Cancel();

            base.OnDeactivate(close);
        }

        /// <summary>
        /// Runs the start request through AddTask with errors shown; a failed start goes through
        /// IncorectWorkflowStep, which navigates back.
        /// </summary>
        protected override async void OnActivate()
        {
            _eventAggregator.Subscribe(this);
            base.OnActivate();

            await HandlerServerRequestAsync(
             StartWorkflowAsync(),
             _workingCancellationToken.Token,
             ignoreError: false,
             isAddTask: true);
        }

        /// <summary>
        /// Products are loaded before the flow starts; the flow is started with the type and start
        /// content taken from Parameter.
        /// </summary>
        private async Task<WorkflowResult> StartWorkflowAsync()
        {
            await _productsManager.GetProductsAsync(false);
            return await _service.StartAsync(
                Parameter.FlowType,
                Parameter.StartContent);
        }

        /// <summary>
        /// The token is cancelled and replaced first, so replies still arriving for the old step
        /// fail the token checks in HandlerServerRequestAsync and the auto-update loop stops.
        /// Handlers are removed before fields are disposed, so disposed fields no longer call back
        /// into this view model.
        /// </summary>
        private void CleanCurrentStep()
        {
            _workingCancellationToken?.Cancel();
            _workingCancellationToken = new CancellationTokenSource();

            foreach (var screen in ScreensForStep.Where(s => s.Fields != null))
            {
                UnsubscribeDataValidation(screen.Fields);
                UnsubscribeFieldEvents(screen.Fields);
                foreach (var disposeField in screen.Fields.OfType<IDisposable>())
                {
                    disposeField.Dispose();
                }
            }

            // Отображение экранов
            ScreensForStep.Clear();
            NotifyOfPropertyChange("ScreensForStep");

            // Команды на экране
            Buttons.Clear();
            NotifyOfPropertyChange("Buttons");

            HiddenBack = null;

            HiddenUpdate = null;

            // GetSendData dereferences this, so any event sent before the next SetStep depends on
            // a new container being set.
            _fieldValues = null;
        }

        /// <summary>
        /// A null step leaves the current state untouched. The order matters: clean, convert,
        /// subscribe, build events, then set the index, because the index setter runs
        /// UpdateButtons, which reads the Buttons built by SetEventsForStep.
        /// </summary>
        private void SetStep(WorkflowStep step)
        {
            if (step == null)
            {
                return;
            }

            CleanCurrentStep();

            FieldValueContainer fieldValues;
            // The converter returns both the screen view models and the container their fields
            // write into.
            var screens = _converter.ConvertScreensToViewModels(step.Screens, out fieldValues);
            _fieldValues = fieldValues;
            foreach (var screen in screens)
            {
                screen.SetReferences(step.References);
                SubscribeDataValidation(screen.Fields);
                SubscribeFieldEvents(screen.Fields);
                ScreensForStep.Add(screen);
            }

            // Команды
            SetEventsForStep(step.Events);

            NotifyOfPropertyChange("ScreensForStep");
            ScreenIndex = 0;
        }

        /// <summary>
        /// Hooks the InfoValidation of every IDataValidation field that has one, so each validation
        /// change re-evaluates which buttons are enabled.
        /// </summary>
        private void SubscribeDataValidation(IEnumerable fields)
        {
            if (fields.IsEmpty())
            {
                return;
            }

            foreach (var field in fields.OfType<IDataValidation>().Where(f => f.InfoValidation != null).Select(f => f.InfoValidation))
            {
                field.DataValidationChanged += OnDataValidationChanged;
            }
        }

        /// <summary>
        /// Uses the same filter as SubscribeDataValidation, so every handler added there is removed
        /// here.
        /// </summary>
        private void UnsubscribeDataValidation(IEnumerable fields)
        {
            if (fields.IsEmpty())
            {
                return;
            }

            foreach (var field in fields.OfType<IDataValidation>().Where(f => f.InfoValidation != null).Select(f => f.InfoValidation))
            {
                field.DataValidationChanged -= OnDataValidationChanged;
            }
        }

        /// <summary>
        /// Relays field analytics and field-raised workflow events to this view model;
        /// UnsubscribeFieldEvents mirrors it.
        /// </summary>
        private void SubscribeFieldEvents(IEnumerable fields)
        {
            if (fields.IsEmpty())
            {
                return;
            }

            foreach (var fieldAnalytics in fields.OfType<IFieldAnalytics>())
            {
                fieldAnalytics.SendAnalytics += OnSendAnalytics;
            }

            foreach (var fieldWorkflowEvent in fields.OfType<IWorkflowEventCalling>())
            {
                fieldWorkflowEvent.CallWorkflowEvent += OnCallWorkflowEvent;
            }
        }

        private void UnsubscribeFieldEvents(IEnumerable fields)
        {
            if (fields.IsEmpty())
            {
                return;
            }

            foreach (var fieldAnalytics in fields.OfType<IFieldAnalytics>())
            {
                fieldAnalytics.SendAnalytics -= OnSendAnalytics;
            }

            foreach (var fieldWorkflowEvent in fields.OfType<IWorkflowEventCalling>())
            {
                fieldWorkflowEvent.CallWorkflowEvent -= OnCallWorkflowEvent;
            }
        }

        /// <summary>
        /// Virtual hook tried first for each event. The base version starts the auto-update loop
        /// without awaiting it; SetEventsForStep runs after CleanCurrentStep replaced the token, so
        /// the loop is tied to the new step and ends when that step is cleaned.
        /// </summary>
        protected virtual bool TrySetCustomsEvents(Event eventItem)
        {
            if (eventItem.Type == EventType.AutoUpdate)
            {
                AutoUpdateAsync(eventItem.Name, _workingCancellationToken.Token);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any event that is not marked hidden and has a name becomes a button, whatever its type;
        /// Hidden null counts as visible. Such events never reach TryHiddenEvents.
        /// </summary>
        protected bool TryButtonEvents(Event eventItem)
        {
            if (eventItem.Hidden.HasValue && eventItem.Hidden.Value)
            {
                return false;
            }

            if (string.IsNullOrEmpty(eventItem.Name))
            {
                return false;
            }

            Buttons.Add(new ButtonViewModel(eventItem));
            return true;
        }

        /// <summary>
        /// Update events set the hidden update, and the last one wins. Rollback and Exit replace
        /// HiddenBack only when the stored TypeBack compares no higher than their own kind.
        /// HiddenBack is dereferenced here, which relies on SetEventsForStep assigning a fresh
        /// instance first. Other types return false, and the result is unused.
        /// </summary>
        protected bool TryHiddenEvents(Event eventItem)
        {
            if (eventItem.Type == EventType.Update)
            {
                HiddenUpdate = new HiddenEventData(eventItem.Name);
                return true;
            }

            if (eventItem.Type == EventType.Rollback && HiddenBack.TypeBack <= TypeActionBack.Rollback)
            {
                HiddenBack = new HiddenEventBackData(eventItem.Name, TypeActionBack.Rollback);
                return true;
            }

            if (eventItem.Type == EventType.Exit && HiddenBack.TypeBack <= TypeActionBack.Exit)
            {
                HiddenBack = new HiddenEventBackData(eventItem.Name, TypeActionBack.Exit);
                return true;
            }

            return false;
        }

        /// <summary>
        /// HiddenBack starts as a default instance, not null, before any Rollback or Exit event is
        /// compared with it.
        /// </summary>
        private void SetEventsForStep(List<Event> events)
        {
            HiddenBack = new HiddenEventBackData();

            foreach (var eventItem in events)
            {
                if (eventItem == null)
                {
                    continue;
                }

                if (TrySetCustomsEvents(eventItem))
                {
                    continue;
                }

                if (TryButtonEvents(eventItem))
                {
                    continue;
                }

                TryHiddenEvents(eventItem);
            }
        }

        /// <summary>
        /// Every 5 seconds it sends the named event with the current field values, without AddTask
        /// and with errors silenced. For example, 12 polls times 5000 ms means that after about a
        /// minute without a Success the user is asked whether to keep waiting.
        /// </summary>
        private async void AutoUpdateAsync(string name, CancellationToken cancellationToken)
        {
            var updateCount = 12;
            var i = 0;
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // When the token is cancelled during the wait, the delay throws
                    // OperationCanceledException, which the catch below turns into an exit from
                    // the loop.
                    await Task.Delay(5000, cancellationToken);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Each poll is logged as a Click on the current screen, the same way a button
                    // press is.
                    EventClick(CurrentScreen, name);
                    var data = GetSendData();
                    var result = await HandlerServerRequestAsync(
                        _service.SendEventAsync(name, data),
                        cancellationToken,
                        ignoreError: true,
                        isAddTask: false);
                    // A true result means a Success response has already set a new step. That
                    // step's CleanCurrentStep also cancelled this token, so the loop must end
                    // here.
                    if (result || cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                // The counter counts only polls that did not succeed; the dialog appears on the
                // twelfth.
                if (++i < updateCount)
                {
                    continue;
                }

                var dialogResult = await _messageDialog.ShowDialog(LocalizeStrings.Get("Нам нужно еще немного времени"), LocalizeStrings.Get("Продолжить"), LocalizeStrings.Get("Отмена"));

                // A Left result restarts the count for another 12 polls; any other result acts as
                // a back press.
                if (dialogResult == DialogResult.Left)
                {
                    i = 0;
                    continue;
                }

                // A back press goes to the previous screen when there is one, and otherwise exits
                // or rolls back as OnBack decides.
                OnBack();
                break;
            }
        }

        private void OnDataValidationChanged(string propertyName, IInfoDataValidation infoValidation)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Update buttons are disabled while any validatable field on the current screen has
        /// errors; every other button is always enabled. Fields on other screens of the step are
        /// not checked.
        /// </summary>
        private void UpdateButtons()
        {
            if (CurrentScreen == null)
            {
                return;
            }

            var hasErrors = (CurrentScreen.Fields.OfType<IDataValidation>().Any(field => field.InfoValidation != null && field.InfoValidation.HasErrors));

            foreach (var button in Buttons)
            {
                switch (button.EventType)
                {
                    case EventType.Update:
                        button.IsEnabled = !hasErrors;
                        break;
                    default:
                        button.IsEnabled = true;
                        break;
                }
            }

            NotifyOfPropertyChange(() => IsHiddenUpdate);
        }

        /// <summary>
        /// ignoreError suppresses only the message; the navigation back always happens.
        /// </summary>
        private void IncorectWorkflowStep(bool ignoreError = false)
        {
            if (!ignoreError)
            {
                _messageDialog.ShowMessage(LocalizeStrings.Get("Произошла ошибка, попробуйте позднее."));
            }

            NavigationService.GoBack();
        }

        /// <summary>
        /// Nothing is shown for a null error or empty text.
        /// </summary>
        private void ShowUfsError(UfsError error)
        {
            if (!string.IsNullOrEmpty(error?.Text))
            {
                _messageDialog.ShowMessage(error.Text);
            }
        }

        /// <summary>
        /// Screens are tried in order, and Any stops at the first field that accepts the error. For
        /// example, an error that matches a field on screen 2 while the user is on screen 0 sets
        /// ScreenIndex to 2.
        /// </summary>
        private void SendValidationMessage(UfsError error)
        {
            for (var i = 0; i < ScreensForStep.Count; i++)
            {
                // Если не получилось установить эту ошибку в поле конкретного экрана, то установим её в общей информации
                if (ScreensForStep[i].Fields.Any(field => field.SetValidationException(error)))
                {
                    ScreenIndex = i;
                    return;
                }
            }

            if (!string.IsNullOrEmpty(error?.Text))
            {
                _messageDialog.ShowMessage(error.Text);
            }
        }

        /// <summary>
        /// Returns true only for Success. The token is checked before and after the await, so a
        /// reply that arrives after a step change or deactivation is dropped silently. isAddTask
        /// routes the request through the base class's AddTask; isSetStep false keeps the current
        /// step on Success; ignoreError silences some error displays.
        /// </summary>
        private async Task<bool> HandlerServerRequestAsync(Task<WorkflowResult> task, CancellationToken token, bool isSetStep = true, bool ignoreError = false, bool isAddTask = true)
        {
            // Проверка токена перед запросом на наличие отмены работы
            if (token.IsCancellationRequested)
            {
                return false;
            }

            WorkflowResult response;

            try
            {
                if (isAddTask)
                {
                    var taskWithCancel = await AddTask(task);
                    // A cancelled AddTask is mapped to CanceledProcess, which returns false
                    // without any message or navigation.
                    response = taskWithCancel.IsCanceled ? new WorkflowResult(WorkflowResponseType.CanceledProcess) : taskWithCancel.Result;
                }
                else
                {
                    response = await task;
                }
            }
            catch (OperationCanceledException)
            {
                // Only cancellation is caught here; any other exception from the request
                // propagates to the caller.
                return false;
            }

            if (token.IsCancellationRequested)
            {
                return false;
            }

            switch (response.ResponseType)
            {
                case WorkflowResponseType.InvalidWorkflowData:
                case WorkflowResponseType.Unknown:
                case WorkflowResponseType.SystemError:
                    // With ignoreError the message is skipped, but the page still navigates back
                    // and the error code is still logged.
                    IncorectWorkflowStep(ignoreError);
                    SendEventForAnalytics(response.UfsError);
                    return false;

                case WorkflowResponseType.InformingError:
                case WorkflowResponseType.RepeatRequest:
                    // With ignoreError both the message and the analytics are skipped.
                    if (!ignoreError)
                    {
                        ShowUfsError(response.UfsError);
                        SendEventForAnalytics(response.UfsError);
                    }
                    return false;

                // Validation errors are shown even when ignoreError is true.
                case WorkflowResponseType.ValidationError:
                    SendValidationMessage(response.UfsError);
                    SendEventForAnalytics(response.UfsError);
                    return false;

                case WorkflowResponseType.EndProcess:
                    // The server ended the flow, so local state is cleared and the page is left.
                    Exit();
                    NavigationService.GoBack();
                    return false;

                case WorkflowResponseType.Success:
                    // The flow id is stored even when isSetStep is false, and analytics uses it
                    // from then on.
                    _currentFlow = response.Flow;
                    if (isSetStep)
                    {
                        SetStep(response.WorkflowStep);
                    }

                    return true;

                case WorkflowResponseType.CanceledProcess:
                    return false;

                default:
                    // Any response type not listed here throws instead of returning.
                    throw new NotImplementedException("Unknown ResponseType: " + response.ResponseType);
            }
        }

        /// <summary>
        /// Wraps the current field values in an object whose single property is named fields.
        /// </summary>
        private object GetSendData()
        {
            var data = new { fields = _fieldValues.GetSendValues() };
            return data;
        }

        /// <summary>
        /// Sends an event raised by a field without the error check that Next performs.
        /// </summary>
        private async void OnCallWorkflowEvent(string eventName)
        {
            var data = GetSendData();
            await HandlerServerRequestAsync(
                _service.SendEventAsync(eventName, data),
                _workingCancellationToken.Token,
                ignoreError: false,
                isAddTask: true);
        }

        /// <summary>
        /// Bound from the view; the element's DataContext must be a ButtonViewModel, and anything
        /// else is ignored. The click is logged before it is dispatched by event type.
        /// </summary>
        public async void OnButtonClick(FrameworkElement element)
        {
            var button = element?.DataContext as ButtonViewModel;
            if (button == null)
            {
                return;
            }

            EventClick(CurrentScreen, button.Name);

            switch (button.EventType)
            {
                case EventType.Next:
                    Next(button.Name);
                    break;

                case EventType.Skip:
                    Skip();
                    break;

                case EventType.Update:
                    Update(button.Name);
                    break;

                case EventType.Rollback:
                    Rollback();
                    break;

                case EventType.Exit:
                    // Lower-cased so it matches the lower-case cases in Exit; a null name becomes
                    // empty and falls to the default full exit.
                    var nameCommand = (button.Name ?? String.Empty).ToLower();
                    Exit(nameCommand, element);
                    break;

                default:
                    // Если нет типа по умолчанию - отправляем запрос на события
                    var data = GetSendData();
                    await HandlerServerRequestAsync(
                        _service.SendEventAsync(button.Name, data),
                        _workingCancellationToken.Token,
                        ignoreError: false,
                        isAddTask: true);
                    break;
            }              
        }

        /// <summary>
        /// Does nothing without a hidden Update event. Otherwise it blocks on the first error of
        /// the first invalid field on the current screen, or sends the hidden event with the
        /// current values.
        /// </summary>
        public async void OnHiddenUpdate()
        {
            // Проверка на наличие ошибок в скрытом сценарии
            if (IsHiddenUpdate)
            {
                var list = CurrentScreen.Fields.OfType<IDataValidation>()
                    .Where(s => s.InfoValidation != null)
                    .Select(
                    field =>
                    {
                        var errors = field.InfoValidation.GetAllErrors(false);
                        return errors?.FirstOrDefault();
                    })
                    .Where(fieldError => fieldError != null)
                    .ToList();
                if (!list.IsEmpty())
                {
                    _messageDialog.ShowMessage(list.FirstOrDefault());
                }
                else
                {
                    EventClick(CurrentScreen, HiddenUpdate.Name);
                    var data = GetSendData();
                    await HandlerServerRequestAsync(
                        _service.SendEventAsync(HiddenUpdate.Name, data),
                        _workingCancellationToken.Token,
                        ignoreError: false,
                        isAddTask: true);
                }
            }
        }

        /// <summary>
        /// With isSetStep false, a Success response only updates _currentFlow, and the current
        /// screens and field values stay in place.
        /// </summary>
        private async void Update(string name)
        {
            var data = GetSendData();
            await HandlerServerRequestAsync(
                _service.SendEventAsync(name, data),
                _workingCancellationToken.Token,
                isSetStep: false,
                ignoreError: false,
                isAddTask: false);
        }

        /// <summary>
        /// Validation covers only the current screen. Intermediate screens advance locally without
        /// a request; only the last screen sends the event. For example, with 3 screens, Next on 0
        /// goes to 1, on 1 goes to 2, and on 2 sends.
        /// </summary>
        private async void Next(string name)
        {
            var list = CurrentScreen.Fields.OfType<IDataValidation>().Where(s => s.InfoValidation != null).Select(f => f.InfoValidation).ToList()
                .Select(
                    field =>
                    {
                        var errors = field.GetAllErrors(false);
                        return errors?.FirstOrDefault();
                    })
                .Where(fieldError => fieldError != null).ToList();
            if (!list.IsEmpty())
            {
                _messageDialog.ShowMessage(list.FirstOrDefault());
                return;
            }

            if (ScreenIndex + 1 < ScreensForStep.Count)
            {
                ScreenIndex++;
                return;
            }

            var data = GetSendData();
            await HandlerServerRequestAsync(
                _service.SendEventAsync(name, data),
                _workingCancellationToken.Token,
                ignoreError: false,
                isAddTask: true);
        }

        /// <summary>
        /// Unlike Next, no validation runs; only the last screen calls SkipAsync on the service.
        /// </summary>
        private async void Skip()
        {
            if (ScreenIndex + 1 < ScreensForStep.Count)
            {
                ScreenIndex++;
                return;
            }

            await HandlerServerRequestAsync(
                _service.SkipAsync(),
                _workingCancellationToken.Token,
                ignoreError: false,
                isAddTask: true);
        }

        /// <summary>
        /// Asks the service for the previous step; a Success replaces the current step like any
        /// other.
        /// </summary>
        private async void Rollback()
        {
            await HandlerServerRequestAsync(
                _service.RollbackAsync(),
                _workingCancellationToken.Token,
                ignoreError: false,
                isAddTask: true);
        }

        /// <summary>
        /// opendeposit calls ExitAsync and navigates without CleanCurrentStep or the cleaning
        /// manager. phonecall only opens the call menu and leaves the flow running. showmap and
        /// every other name do a full Exit before navigating.
        /// </summary>
        private void Exit(string buttonName, FrameworkElement element)
        {
            switch (buttonName)
            {
                case "opendeposit":
                    _service.ExitAsync();
                    NavigationService.NavigateToViewModelAndDeletePrevious<DepositOpeningViewModel>();
                    break;

                case "phonecall":
                    _callToJaltarioService.OpenMenu(element, false);
                    break;

                case "showmap":
                    Exit();
                    NavigationService.NavigateToViewModelAndDeletePrevious<MapViewModel>(navigationType: MapViewModelNavigationType.Base.ToString());
                    break;
                    
                default:
                    Exit();
                    NavigationService.NavigateToMenuOrMain();
                    break;
            }            
        }

        /// <summary>
        /// ExitAsync is not awaited. CleanCurrentStep cancels the token, so any reply still pending
        /// is dropped, and cleaning with CleaningState.Exit runs on the thread pool.
        /// </summary>
        private void Exit()
        {
            _service.ExitAsync();
            CleanCurrentStep();
            Task.Run(() => _cleaningManager.Clean(CleaningState.Exit));
        }

        /// <summary>
        /// From screen 2 it moves to screen 1 without a request. On the first screen it exits when
        /// HiddenBack is null or its TypeBack compares no higher than Exit, and otherwise sends a
        /// rollback.
        /// </summary>
        private void OnBack()
        {
            EventClick(CurrentScreen, "back");
            if (ScreenIndex - 1 >= 0)
            {
                --ScreenIndex;
            }
            else if (HiddenBack == null || HiddenBack.TypeBack <= TypeActionBack.Exit)
            {
                EventClick(CurrentScreen, "exit");
                Exit();
                NavigationService.NavigateToMenuOrMain();
            }
            else
            {
                EventClick(CurrentScreen, "rollback");
                Rollback();
            }
        }

        /// <summary>
        /// An already handled press is ignored; marking it handled before OnBack keeps other
        /// handlers from acting on it.
        /// </summary>
        void Caliburn.Micro.IHandle<BackPressedMessage>.Handle(BackPressedMessage message)
        {
            if (message.Args.Handled)
            {
                return;
            }

            message.Args.Handled = true;
            OnBack();
        }

        /// <summary>
        /// A new time-spent manager per shown screen, so the Click events that follow go through it
        /// and not through the plain manager.
        /// </summary>
        private void ShowScreen(WorkflowScreenViewModel screen)
        {
            _analyticsManagerWithTimeSpent = AnalyticsManager.WithTimeSpent();
            SendEventForAnalytics(screen, "Show");
        }

        private void EventClick(WorkflowScreenViewModel screen, string eventName)
        {
            SendEventForAnalytics(screen, eventName, "Click");
        }

        /// <summary>
        /// Field analytics get the current screen's event name as their first part.
        /// </summary>
        private void OnSendAnalytics(params string[] eventParts)
        {
            SendEventForAnalytics(CurrentScreen, eventParts);
        }

        /// <summary>
        /// The error code takes the place of the screen part, giving the parts code and Show.
        /// </summary>
        private void SendEventForAnalytics(UfsError error)
        {
            var code = error?.Code;
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            SendEventForAnalytics(code, "Show");
        }

        /// <summary>
        /// Prefixes the screen's event name; nothing is sent while there is no flow id or the
        /// screen has no event name.
        /// </summary>
        private void SendEventForAnalytics(WorkflowScreenViewModel screen, params string[] eventParts)
        {
            if (string.IsNullOrEmpty(_currentFlow))
            {
                return;
            }

            var screenEventPart = screen?.EventForAnalytic;
            if (string.IsNullOrEmpty(screenEventPart))
            {
                return;
            }

            var parts = new List<string> { screenEventPart };
            parts.AddRange(eventParts);

            SendEventForAnalytics(parts.ToArray());
        }

        /// <summary>
        /// The event name is the flow type's part, a space and the current flow id; for example,
        /// parts A and B give "A B". When the last part ends with Click and a time-spent manager
        /// exists, that manager sends the event.
        /// </summary>
        private void SendEventForAnalytics(params string[] eventParts)
        {
            if (string.IsNullOrEmpty(_currentFlow))
            {
                return;
            }

            var flowEventPart = Parameter.FlowType.GetEventForAnalytic();
            if (string.IsNullOrEmpty(flowEventPart))
            {
                return;
            }

            IAnalyticsEventManager analyticsManager = AnalyticsManager;
            if (((eventParts.LastOrDefault()?.EndsWith("Click")) ?? false) && (_analyticsManagerWithTimeSpent != null))
            {
                analyticsManager = _analyticsManagerWithTimeSpent;
            }
            analyticsManager.WithLoginId().SendCompositeEvent($"{flowEventPart} {_currentFlow}", eventParts);
        }
    }
}
