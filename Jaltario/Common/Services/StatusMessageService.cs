/*
 * Turns server statuses, plain strings and message objects into status messages and shows them in
 * a single shared message dialog, optionally letting the caller wait until the user acknowledges
 * them. The public SetDataToShow overloads all funnel into PrepareMessages, which trims and cleans
 * the text, lets the mail notice through only once, swaps configured phrases and drops configured
 * hidden phrases. SendMessagesToShow and the async variants then add the messages to the view
 * model's collection on the UI thread, skipping ones equal to entries already there, and open the
 * dialog if it is closed. Awaitable callers receive tasks from IWaitableMessage instances. Clean
 * resets the once-only mail flag.
 */
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Manager;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.ViewModels.Other;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;
using WinRTXamlToolkit.Tools;

namespace Jaltario.Common.Services
{
    public class StatusMessageService : IStatusMessageService, ICleanable
    {
        private readonly IWindowManager _windowManager;
        private readonly INetworkService _networkService;
        private readonly IAppConfigurations _appConfigurations;
        /// <summary>
        /// This one view model instance backs the dialog, and its StatusMessages collection is the
        /// shared queue of everything currently displayed.
        /// </summary>
        private readonly StatusMessageViewModel _statusMessageViewModel;
        /// <summary>
        /// Decides when two messages count as the same for de-duplication against the displayed
        /// collection.
        /// </summary>
        private readonly StatusMessageEqualityComparer _messageComparer;

        /// <summary>
        /// True - сообщение о том для почты уже было показано
        /// </summary>
        private bool _mailOneTimeMessageShow;

        public StatusMessageService(
            IWindowManager windowManager, 
            INetworkService networkService,
            IAppConfigurations appConfigurations,
            StatusMessageViewModel statusMessageViewModel)
        {
            _windowManager = windowManager;
            _networkService = networkService;
            _appConfigurations = appConfigurations;
            _statusMessageViewModel = statusMessageViewModel;
            _messageComparer = new StatusMessageEqualityComparer();
        }

        #region SetDataToShow

        /// <summary>
        /// Метод для случаев, когда нужно вывести сообщение, 
        /// дождаться его подтверждения, и только после этого 
        /// выполнить следующую операцию.
        /// Также используется для тестирования. В тестах нужно дождаться подтверждения сообщения
        /// прежде, чем продолжать выполнение теста.
        /// </summary>
        public Task<object> SetDataToShowWithResultAsync(IStatusMessage message)
        {
            // A null message yields a null task rather than a completed one, so callers must check
            // the result before awaiting it.
            if (message == null)
                return null;
            // Only the <br>/trim cleanup is applied on this path; the mail, replacement and
            // hidden-string filters in PrepareMessages are bypassed.
            message.Text = MessageClear(message.Text);
            return SendMessageToShowWithResultAsync(message);
        }

        #region Status

        /// <summary>
        /// Set status to show
        /// </summary>
        public void SetDataToShow(Status status)
        {
            // Negative codes are mapped to fixed client-side texts, while other codes pass the
            // server's own messages through.
            var list = StatusToList(status);
            SetDataToShow(list);
        }

        /// <summary>
        /// Set status and wait until user click ok
        /// </summary>
        public Task SetDataToShowAsync(Status status)
        {
            var list = StatusToList(status);
            return SetDataToShowAsync(list);
        }

        private IEnumerable<IStatusMessage> StatusToList(Status status)
        {
            var list = new List<IStatusMessage>();

            // Codes -6 and 3 produce an empty list, so nothing is shown and no dialog opens for
            // them.
            switch (status.Code)
            {
                case -4:
                    // Code -4 chooses between two texts depending on the network state at the
                    // moment of the call.
                    list.Add(new Error
                    {
                        Text = !_networkService.IsConnected ? LocalizeStrings.Get("Внимание! Для работы приложения «Сбербанк Онлайн» необходимо наличие соединения с Интернет.") : LocalizeStrings.Get("Не удалось получить ответ от сервера.")
                    });
                    break;
                case -5:
                    list.Add(new Error { Text = LocalizeStrings.Get("Сервисы недоступны. Пожалуйста, повторите операцию через некоторое время") });
                    break;
                case -8:
                    list.Add(new Error { Text = LocalizeStrings.Get("Для запуска Сбербанк Онлайн необходимо проверить установку времени на вашем телефоне. Дата и время должны быть актуальными.")});
                    break;
                case -9:
                    // Unlike the other fixed texts, this one is not passed through
                    // LocalizeStrings.Get.
                    list.Add(new Error { Text = "Внимание! Для работы приложения «Сбербанк Онлайн» необходимо наличие соединения с Интернет" });
                    break;
                case 9:
                    var simChangedMessage = LocalizeStrings.Get("при отправке sms обнаружена смена sim-карты");
                    // The list holds the original message objects, so the text replacement below
                    // also changes them inside status.AllMessages.
                    list = status.AllMessages.ToList();

                    // The message text is lowercased before the match, so the localized phrase
                    // only matches if it is itself lowercase.
                    foreach (var message in list.Where(m => m.Text.ToLower().Contains(simChangedMessage)))
                    {
                        message.Text =
                            LocalizeStrings.Get(
                                "Вы сменили SIM-карту. В целях безопасности позвоните в Сбербанк по телефону 8 800 555 5550 для регистрации приложения. Будьте готовы назвать кодовое слово и паспортные данные.");
                    }
                    break;
                case -6:
                case 3:
                    break;               
                default:
                    // Every other code forwards all server messages unchanged, and they are
                    // filtered later in PrepareMessages.
                    list.AddRange(status.AllMessages);
                    break;
            }

            return list;
        }
        #endregion

        #region SetDataStatusMessages
        /// <summary>
        /// Set data to Observable collection and await all visible messages
        /// </summary>
        public void SetDataToShow(IStatusMessage message)
        {
            SetDataToShow(new List<IStatusMessage> { message });
        }

        /// <summary>
         /// Set data to Observable collection wait until user click ok
        /// </summary>
        public Task SetDataToShowAsync(IStatusMessage message)
        {
            return SetDataToShowAsync(new List<IStatusMessage> { message });
        }

        /// <summary>
        /// Set data to Observable collection and await all visible messages
        /// </summary>
        public void SetDataToShow(string message)
        {
            var list = new List<IStatusMessage> {new Warning {Text = message}};
            SetDataToShow(list);
        }


        /// <summary>
        /// Set data to Observable collection wait until user click ok
        /// </summary>
        public Task SetDataToShowAsync(string message)
        {
            var list = new List<IStatusMessage> { new Warning { Text = message } };
            return SetDataToShowAsync(list);
        }

        /// <summary>
        /// Set data to Observable collection and await all visible messages
        /// </summary>
        public void SetDataToShow(List<string> messageList)
        {
            // Each string becomes a Warning, so plain text is always shown with warning styling.
            SetDataToShow(messageList.Select(x => new Warning { Text = x }));
        }


        /// <summary>
        /// Set data to Observable collection wait until user click ok
        /// </summary>
        public Task SetDataToShowAsync(List<string> messageList)
        {
            return SetDataToShowAsync(messageList.Select(x => new Warning { Text = x }));
        }

        /// <summary>
        /// Set data to Observable collection and await all visible messages
        /// </summary>
        public void SetDataToShow(IEnumerable<IStatusMessage> list)
        {
            // The fire-and-forget path does not wait for acknowledgement; it only queues the
            // messages and opens the dialog.
            var preparedMessages = PrepareMessages(list);
            SendMessagesToShow(preparedMessages);
        }

        /// <summary>
        /// Set data to Observable collection wait until user click ok
        /// </summary>
        public Task SetDataToShowAsync(IEnumerable<IStatusMessage> list)
        {
            var preparedMessages = PrepareMessages(list);
            return SendMessagesToShowAsync(preparedMessages);
        }

        private IEnumerable<IStatusMessage> PrepareMessages(IEnumerable<IStatusMessage> list)
        {
            // Messages with null or empty text are dropped first, so later steps can call
            // Text.ToLower safely.
            var enumerable = list.Where(item => !string.IsNullOrEmpty(item.Text));
            // Text is changed in place on the caller's message objects, turning <br> into a
            // newline and trimming.
            enumerable.ForEach(item => item.Text = MessageClear(item.Text));
            // ToList forces the once-only mail check to run now, exactly once per message;
            // otherwise each later enumeration would re-run it and, after the first, reject the
            // mail notice.
            enumerable = enumerable.Where(TrySetShowMailOrOther).ToList();

            enumerable = ReplaceMessageText(enumerable);

            enumerable = RemoveHiddenString(enumerable);

            // The final ToList materializes the lazy hidden-string filter, so the sending methods
            // enumerate a fixed list.
            return enumerable.ToList();
        }

        private string MessageClear(string message)
        {
            return message.Replace("<br>", "\n").Trim();
        }

        /// <summary>
        /// Returns false only for the mail notice after it has already passed once; any other
        /// message returns true.
        /// </summary>
        private bool TrySetShowMailOrOther(IStatusMessage message)
        {
            if (!message.Text.Contains(LocalizeStrings.Get("Обратите внимание: в списке показаны все Ваши письма")))
                return true;

            if (_mailOneTimeMessageShow)
                return false;

            // Stays set until Clean runs with Full or FromFile, so a second mail notice before
            // then is filtered out.
            _mailOneTimeMessageShow = true;

            return true;
        }

        /// <summary>
        /// Заменяет в сообщениях определённый текст на текст указанный в конфигурациях
        /// </summary>
        private IEnumerable<IStatusMessage> ReplaceMessageText(IEnumerable<IStatusMessage> list)
        {
            foreach (var message in list)
            {
                string lowerText = message.Text.ToLower();
                // Old is compared against lowercased text with case-sensitive Contains, so a
                // configured Old containing uppercase letters never matches.
                var item = _appConfigurations.ReplaceableStrings.FirstOrDefault(x => lowerText.Contains(x.Old));

                if(item != null)
                {
                    // The whole message text is replaced, not only the matched part; for example,
                    // with Old "timeout" the text "Request Timeout 504" becomes exactly New.
                    message.Text = item.New;
                }
            }

            return list;
        }

        /// <summary>
        /// Скрывает сообщения не предназначенные для пользователя
        /// </summary>
        private IEnumerable<IStatusMessage> RemoveHiddenString(IEnumerable<IStatusMessage> list)
        {
            // A message is hidden if its lowercased text contains any configured hidden string; an
            // empty HiddenStrings list keeps every message.
            return list.Where(item =>
            {
                string lowerText = item.Text.ToLower();
                return !_appConfigurations.HiddenStrings.Any(hiddenString => lowerText.Contains(hiddenString));
                
            });
        }
        #endregion
        #endregion

        /// <summary>
        /// Только отправляет сообщения на отображение пользователю, не добавляя ничего в базу сообщений
        /// </summary>        
        public void SendMessagesToShow(IEnumerable<IStatusMessage> messages)
        {
            // The collection is read here but only changed inside the UI-thread callback, because
            // it is bound to the dialog.
            var showedMessages = _statusMessageViewModel.StatusMessages;
            Execute.OnUIThread(() =>
            {
                // Messages equal (by the comparer) to one already displayed are skipped rather
                // than shown twice.
                messages.Where(item => !showedMessages.Contains(item, _messageComparer))
                        .ForEach(c => showedMessages.Add(c)); 
                // The dialog is opened after the adds, because TryOpenDialog does nothing while
                // the collection is empty.
                TryOpenDialog();
            });
        }

        /// <summary>
        /// Только отправляет сообщения на отображение пользователю, не добавляя ничего в базу сообщений
        /// </summary>  
        public Task SendMessagesToShowAsync(IEnumerable<IStatusMessage> messages)
        {
            var tasks = new List<Task>();
            Execute.OnUIThread(() =>
            {
                foreach (var msg in messages)
                {
                    // For a duplicate, the already displayed instance is returned, so the caller
                    // waits on that message's acknowledgement.
                    var message = AddMessageToList(msg);
                    // Only IWaitableMessage items produce tasks, and other messages are shown
                    // without being awaited.
                    var messageTask = GetMessgeTask(message);
                    if (messageTask != null)
                        tasks.Add(messageTask);
                }
                TryOpenDialog();
            });

            // With no waitable messages the task list is empty and Task.WhenAll completes at once.
            return Task.WhenAll(tasks);
        }

        public Task<object> SendMessageToShowWithResultAsync(IStatusMessage message)
        {
            // The completion source links the UI-thread work to the caller, whose task finishes
            // when the user acknowledges or immediately if the message is not waitable.
            var taskSource = new TaskCompletionSource<object>();           
            Execute.OnUIThread(async () =>
            {
                var msg = AddMessageToList(message);
                TryOpenDialog();
                var task = GetMessgeTask(msg);
                if (task != null)
                {
                    await task;
                    // The message's own result becomes the caller's result.
                    taskSource.TrySetResult(task.Result);
                }
                    
                // If a result was already set above, TrySetResult returns false and leaves that
                // result in place; otherwise a non-waitable message completes with null.
                taskSource.TrySetResult(null);
                
            });

            return taskSource.Task;
        }

        /// <summary>
        /// Called after every add, and it opens the dialog only if it has messages and is not
        /// already showing, so repeated calls do not stack dialogs.
        /// </summary>
        private void TryOpenDialog()
        {
            // если список пуст - ничего не делаем
            if (_statusMessageViewModel.StatusMessages.Count <= 0)
                return;

            // если диалог уже показан - выходим
            if (_windowManager.HasShow<StatusMessageViewModel>(_statusMessageViewModel))
                return;

            // если все условия соблюдены -открываем диалог
            _windowManager.ShowViewModelAsync(_statusMessageViewModel);
        }

        private IStatusMessage AddMessageToList(IStatusMessage message)
        {
            var collection = _statusMessageViewModel.StatusMessages;
            // Matching uses the same comparer as SendMessagesToShow, so both paths agree on what
            // counts as a duplicate.
            var existingitm = collection.FirstOrDefault(m => _messageComparer.Equals(message, m));

            if (existingitm == null)
            {
                existingitm = message;
                collection.Add(existingitm);
            }

            return existingitm;
        }

        /// <summary>
        /// Returns the acknowledgement task of a waitable message, or null for any other message.
        /// </summary>
        private Task<object> GetMessgeTask(IStatusMessage message)
        {
            if (message is IWaitableMessage)
                return ((IWaitableMessage)message).AsTask();
            return null;
        }        

        /// <summary>
        /// Метод удаления данных из памяти
        /// </summary>
        /// <param name="state">тип удаляемого состояния</param>
        public void Clean(CleaningState state)
        {
            // Other cleaning states keep the flag, so the mail notice stays suppressed until a
            // full or from-file clean.
            switch (state)
            {                
                case CleaningState.Full:
                case CleaningState.FromFile:
                    _mailOneTimeMessageShow = false;
                    break;
            }
        }
    }
}
