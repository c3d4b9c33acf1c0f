/*
 * Builds a list of clickable document actions for a workflow screen from a reference list, and
 * runs the chosen action when an item is clicked. TrySetWidgetInternal reads the reference key,
 * the document URL and name, and the document and email fields. SetReferences, which needs
 * _referenceId from that step, turns the reference items into actions. It keeps only sendEmail and
 * openDocument items whose prerequisites hold. OnClick logs analytics and runs the stored action:
 * either the shared email pop-up, whose button validates the address and raises a workflow event,
 * or opening the document from inline base64 or from a download.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Gosuslugi;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    public class GosDocumentActionCustomWidget : WidgetBase, IFieldReferences, IWorkflowEventCalling, IDisposable
    {
        /// <summary>
        /// Services are resolved from the IoC container in the constructor, while the pop-up is
        /// injected.
        /// </summary>
        protected readonly IWindowManager WindowManager;
        protected readonly IMessageDialogService MessageDialog;
        protected readonly ISystemComponentsManager SystemComponentsManager;
        protected readonly ICommonGosuslugiRequestManager RequestManager;
        protected readonly ILoadingService LoadingService;
        protected readonly IStatusMessageService StatusMessageService;
        /// <summary>
        /// One pop-up per widget; its texts and button action are set when a sendEmail item is
        /// prepared, not when it is clicked.
        /// </summary>
        protected readonly PopUpEmailViewModel PopUpEmail;

        /// <summary>
        /// Key into the dictionary passed to SetReferences; a widget without it is rejected.
        /// </summary>
        private string _referenceId;
        private string _documentUrl;
        private string _documentName;
        /// <summary>
        /// Field whose value, when not empty, is used directly as the base64 document instead of
        /// downloading from _documentUrl.
        /// </summary>
        private Field _fieldDocument;

        /// <summary>
        /// Set by Dispose and checked after the awaited fetch in OnOpenFile.
        /// </summary>
        private bool _isDisposed;

        /// <inheritdoc/>
        public override string DataTemplateKey => Items.Count > 0 ? "GosDocumentActionCustomWidgetTemplate" : "EmptyPrimitiveFieldTemplate";

        /// <inheritdoc/>
        public event CallWorkflowEvent CallWorkflowEvent;

        public ObservableCollection<GosDocumentAction.GosDocumentActionItem> Items { get; }

        public GosDocumentActionCustomWidget(PopUpEmailViewModel popUpEmail)
        {
            Items = new ObservableCollection<GosDocumentAction.GosDocumentActionItem>();

            WindowManager = IoC.Get<IWindowManager>();
            MessageDialog = IoC.Get<IMessageDialogService>();
            SystemComponentsManager = IoC.Get<ISystemComponentsManager>();
            RequestManager = IoC.Get<ICommonGosuslugiRequestManager>();
            LoadingService = IoC.Get<ILoadingService>();
            StatusMessageService = IoC.Get<IStatusMessageService>();

            PopUpEmail = popUpEmail;
        }

        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            if (widget.Properties.IsEmpty())
                return false;

            if (!widget.Properties.TryGetString("referenceId", out _referenceId))
                return false;

            // Optional: a missing URL leaves _documentUrl null, and opening then depends on the
            // document field alone.
            widget.Properties.TryGetString("documentUrl", out _documentUrl);
            // Without a name, a localized default ending in .pdf is used, which is passed to the
            // system when the file is opened.
            if (!widget.Properties.TryGetString("documentName", out _documentName))
                _documentName = $"{LocalizeStrings.Get("Извещение о состоянии индивидуального лицевого счета застрахованного лица")}.pdf";

            // Fields may be null, in which case no document field is found and _fieldDocument
            // stays null.
            _fieldDocument = widget.Fields?.FirstOrDefault(f => f.Id.EndsWith(":document"));

            var emailField = widget.Fields?.FirstOrDefault(f => f.Id.EndsWith(":inputEmail"));
            // Without an email field the pop-up keeps its field as is, and sendEmail items then
            // depend on its IsCreate state.
            if (emailField != null)
                PopUpEmail.Email.TrySetField(emailField);

            return true;
        }

        /// <inheritdoc/>
        public void SetReferences(Dictionary<string, Reference> references)
        {
            // An unknown key leaves Items unchanged.
            if (!references.TryGetValue(_referenceId, out var reference))
                return;

            foreach (var referenceItem in reference.Items)
            {
                var actionItem = new GosDocumentAction.GosDocumentActionItem();
                if (!actionItem.TrySetReference(referenceItem))
                    continue;

                // A continue inside this switch moves to the next reference item and skips the
                // Add. For example, items of types sendEmail, openDocument and print give at most
                // two actions, and openDocument is dropped too when there is neither a document
                // value nor a URL.
                switch (actionItem.ActionType)
                {
                    case "sendEmail":
                        if (!TryUpdateToSendEmail(actionItem))
                            continue;

                        break;

                    case "openDocument":
                        if (!TryUpdateToOpenDocument(actionItem))
                            continue;

                        break;

                    default:
                        continue;
                }

                // Items is not cleared first, so each call appends to what is already there.
                Items.Add(actionItem);
            }
        }

        /// <summary>
        /// Попытаться обновить запись к событию отправили email.
        /// </summary>
        /// <param name="actionItem">Запись на экране.</param>
        /// <returns>Успешно ли подготовились.</returns>
        private bool TryUpdateToSendEmail(GosDocumentAction.GosDocumentActionItem actionItem)
        {
            // Needs an email field that reports IsCreate, a button title and an event name;
            // otherwise the item is not shown.
            if (!PopUpEmail.Email.IsCreate || string.IsNullOrEmpty(actionItem.EventButtonTitle) || string.IsNullOrEmpty(actionItem.EventName))
                return false;

            PopUpEmail.Title = actionItem.ScreenTitle?.ToUpper();
            PopUpEmail.Description = actionItem.ScreenDescription;
            PopUpEmail.ButtonTitle = actionItem.EventButtonTitle;
            // The closure captures this item's event name, which is raised after validation
            // succeeds.
            PopUpEmail.ActionButtonOnClick = () => OnSendEmail(actionItem.EventName);

            // Clicking the item only shows the pop-up; the event is raised from its button.
            actionItem.ActionOnClick = () => WindowManager.ShowViewModelAsync(PopUpEmail);

            return true;
        }

        private void OnSendEmail(string eventName)
        {
            var errors = PopUpEmail.Email.InfoValidation?.GetAllErrors(false);
            if (!errors.IsEmpty())
            {
                // Only the first error is shown, and the pop-up stays open so the address can be
                // corrected.
                MessageDialog.ShowMessage(errors.FirstOrDefault());
                return;
            }

            // The pop-up is closed before the workflow event is raised.
            WindowManager.Close(PopUpEmail);

            CallWorkflowEvent?.Invoke(eventName);
        }

        /// <summary>
        /// Попытаться обновить запись к событию открытия документа.
        /// </summary>
        /// <param name="actionItem">Запись на экране.</param>
        /// <returns>Успешно ли подготовились.</returns>
        private bool TryUpdateToOpenDocument(GosDocumentAction.GosDocumentActionItem actionItem)
        {
            // At least one document source must exist for the item to be shown; the inline field
            // takes priority at click time.
            if (string.IsNullOrEmpty(_fieldDocument?.Value) && string.IsNullOrEmpty(_documentUrl))
                return false;

            actionItem.ActionOnClick = OnOpenFile;
            return true;
        }

        /// <summary>
        /// Открыть файл.
        /// </summary>
        private async void OnOpenFile()
        {
            // Runs as async void from the click, so nothing awaits it.
            var base64Document = await GetBase64DocumentAsync();
            // The widget may have been disposed while the document was loading; in that case the
            // result is dropped.
            if (_isDisposed)
                return;

            // Null or empty means the download gave no document, which is reported as a load
            // failure rather than an open failure.
            if (string.IsNullOrEmpty(base64Document))
            {
                await StatusMessageService.SetDataToShowAsync(LocalizeStrings.Get("Не удалось загрузить документ. Попробуйте еще раз."));
                return;
            }

            byte[] documentBytes;
            try
            {
                // Text that is not valid base64 throws FormatException, which is reported the same
                // way as a failed open.
                documentBytes = Convert.FromBase64String(base64Document);
            }
            catch (FormatException)
            {
                ShowOpenError();
                return;
            }

            var isSuccess = await SystemComponentsManager.OpenFile(documentBytes, _documentName);
            if (!isSuccess)
                ShowOpenError();
        }

        /// <summary>
        /// Показать сообщение об ошибке.
        /// </summary>
        private void ShowOpenError()
        {
            StatusMessageService.SetDataToShowAsync(LocalizeStrings.Get("Не удалось открыть документ."));
        }

        /// <summary>
        /// Получить документ в формате base 64.
        /// </summary>
        /// <returns>Задача. Результат выполнения - документ в формате base 64. Может быть пусто.</returns>
        private async Task<string> GetBase64DocumentAsync()
        {
            // A non-empty inline value is returned as is, and no request is made.
            if (!string.IsNullOrEmpty(_fieldDocument?.Value))
                return _fieldDocument.Value;

            return await DownloadDocumentAsync();
        }

        /// <summary>
        /// Загрузить документ.
        /// </summary>
        /// <returns>Задача. Результат выполнения - документ в формате base 64. Может быть пусто.</returns>
        private async Task<string> DownloadDocumentAsync()
        {
            // The loading indicator covers only the network request.
            LoadingService.Start(LocalizeStrings.Get("Загрузка..."));

            var container = await RequestManager.DownloadDocumentAsync(_documentUrl);

            LoadingService.Stop();

            // A missing body yields null, which OnOpenFile treats as a load failure.
            return container.Body?.Document;
        }

        public void OnClick(GosDocumentAction.GosDocumentActionItem actionItem)
        {
            if (actionItem == null)
                return;

            // Analytics label is the action type plus " Click", for example "openDocument Click".
            OnSendEventAnalytic($"{actionItem.ActionType} Click");

            // Items added by SetReferences always have an action, since both accepted branches
            // assign one before Add.
            actionItem.ActionOnClick?.Invoke();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only raises the flag; no services or handlers are released.
            _isDisposed = true;
        }
    }
}
