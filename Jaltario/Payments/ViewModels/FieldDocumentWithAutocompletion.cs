using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Db;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Поле с автоподсказками по документу
    /// </summary>
    public sealed class FieldDocumentWithAutocompletion : FieldText
    {
        /// <summary>
        /// Отступ автоподсказок сверху (в пуксиелях)
        /// Отступ задается с учетом отступа строки ввода от верхней грани экрана
        /// </summary>
        private const int AutoSuggestionBaseTranslate = 175;

        /// <summary>
        /// Отступ автоподсказок сверху, по высоте одной подсказки (в пуксиелях)
        /// </summary>
        private const int AutoSuggestionItemTranslate = 25;

        /// <summary>
        /// видимость автоподсказок
        /// </summary>
        private Visibility _autocompletionVisible = Visibility.Collapsed;

        /// <summary>
        /// Получить/Установить видимость автоподсказки
        /// </summary>
        public Visibility AutocompletionVisible
        {
            get { return _autocompletionVisible; }
            private set
            {
                if(_autocompletionVisible == value)
                    return;
                _autocompletionVisible = value;
                NotifyOfPropertyChange(() => AutocompletionVisible);
            }
        }

        /// <summary>
        /// Список подсказок
        /// </summary>
        private List<string> _autocompletionItems;

        /// <summary>
        /// Получить/Установить подсказку для поля
        /// </summary>
        public List<string> AutocompletionItems
        {
            get { return _autocompletionItems; }
            private set
            {
                if(Equals(_autocompletionItems, value))
                    return;
                _autocompletionItems = value;
                NotifyOfPropertyChange(() => AutocompletionItems);
            }
        }

        /// <summary>
        /// Тип документа
        /// </summary>
        private string _document;

        /// <summary>
        /// Получить/Установить тип документа
        /// </summary>
        public string Document
        {
            get { return _document; }
            private set
            {
                if(string.Equals(_document, value, StringComparison.Ordinal))
                    return;
                _document = value;
                NotifyOfPropertyChange(() => Document);
            }
        }

        /// <summary>
        /// Идентификатор получателя платежа
        /// </summary>
        private string _providerId;

        /// <summary>
        /// Получить/Установить идентификатор получателя платежа
        /// </summary>
        public string ProviderId
        {
            get { return _providerId; }
            private set
            {
                if(string.Equals(_providerId, value, StringComparison.Ordinal))
                    return;
                _providerId = value;
                NotifyOfPropertyChange(() => ProviderId);
            }
        }

        /// <summary>
        /// Поле получило фокус ввода
        /// </summary>
        public void GotFocus()
        {
            // Nothing is shown and the frame stays in place while no hints are loaded, so focus
            // before GetList completes has no visible effect.
            if(AutocompletionItems.IsEmpty())
            {
                return;
            }
            AutocompletionVisible = Visibility.Visible;
            // The whole root frame is shifted rather than the list, so this only works when the
            // window content is a Frame; otherwise only visibility changes.
            var root = Window.Current.Content as Frame;
            if(root != null)
            {
                // The frame is lifted by the base offset plus one item height per hint, e.g. 3
                // hints give 175 + 3 * 25 = 200 pixels upward.
                var translate = (AutoSuggestionBaseTranslate + AutocompletionItems.Count * AutoSuggestionItemTranslate);
                root.RenderTransform = new TranslateTransform
                {
                    Y = -translate 
                };
            }
        }

        /// <summary>
        /// Из поля потерян фокус ввода
        /// </summary>
        public void LostFocus()
        {
            // Always resets the frame offset to zero, even if GotFocus returned early and never
            // moved it.
            AutocompletionVisible = Visibility.Collapsed;
            var root = Window.Current.Content as Frame;
            if(root != null)
                root.RenderTransform = new TranslateTransform
                {
                    Y =0
                };
        }

        /// <summary>
        /// Обработка клика по подсказке
        /// </summary>
        /// <param name="item">Текст подсказки</param>
        public void ItemOnClick(string item)
        {
            // Goes through DisplayValue, so the chosen hint reaches Value only when the field is
            // editable.
            DisplayValue = item;
            IoC.Get<IAnalyticsManager>()
               .WithParam("Document", Document)
               .WithParam("ProviderId", ProviderId)
               .SendEvent("Payments AutoFill Select");
        }



        /// <summary>
        /// Удаление сохраненных подсказок для документа
        /// </summary>
        public async void Clear()
        {
            var messageBox = IoC.Get<IMessageDialogService>();
            var result = await messageBox.ShowDialog(LocalizeStrings.Get("Вы действительно хотите удалить сохраненные подсказки?"), LocalizeStrings.Get("Внимание!"), LocalizeStrings.Get("Да"), LocalizeStrings.Get("Нет"));
            if(result == DialogResult.Left)
            {
                // Collapsing and resetting the frame offset first keeps the screen from staying
                // shifted for a list that is about to become empty.
                LostFocus();
                // The local list is emptied before the stored hints are removed, so the UI clears
                // even while the data source call is still running.
                AutocompletionItems = new List<string>();
                await IoC.Get<IHintedFieldsDataSource>().ClearHintedFields(Document);
                IoC.Get<IAnalyticsManager>()
                    .WithParam("Document", Document)
                    .WithParam("ProviderId", ProviderId)
                    .SendEvent("Payments AutoFill Clear");
            }
        }

        /// <summary>
        /// Получить список подсказок для поля
        /// </summary>
        /// <param name="document">Тип документа</param>
        /// <param name="providerId">Идентификатор получателя платежа</param>
        public async void GetList(string document, string providerId)
        {
            // Document and ProviderId are set before the await so later SaveNewItem or analytics
            // calls use the new values even if loading hints has not finished.
            Document = document;
            ProviderId = providerId;
            // Being async void, a failure here cannot be awaited by the caller, and a slower
            // earlier call can overwrite the list from a later one.
            AutocompletionItems = await IoC.Get<IHintedFieldsDataSource>().GetHintedFields(Document);
        }

        /// <summary>
        /// Сохранение введенных подсказок
        /// </summary>
        public async Task SaveNewItem()
        {
            // Empty input is never stored as a hint.
            if(string.IsNullOrEmpty(Value))
                return;
            // Hints are saved per document and provider, while GetHintedFields and
            // ClearHintedFields take only the document.
            await IoC.Get<IHintedFieldsDataSource>().SetHintedField(Document, ProviderId, Value);
        }
    }
}
