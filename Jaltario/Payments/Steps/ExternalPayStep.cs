using System;
using System.Collections.Generic;
using Jaltario.Interfaces;
using Jaltario.Payments.Repositories;
using Jaltario.Payments.ViewModels;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Абстрактный класс шага внешнего платежа (наследуется от <see cref="PayStep{TParams}"/> с параметром <see cref="EmptyParams"/>)
    /// </summary>
    /// <typeparam name="T">Тип подстановки параметров</typeparam>
    public abstract class ExternalPayStep<T> : PayStep<EmptyParams> where T : SubDocument
    {
        /// <summary>
        /// Поля повтора внешнего платежа
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected abstract IEnumerable<Field> GetRepeatDocumentFields(T document);

        /// <summary>
        /// These are sealed and always return null, so derived steps cannot build lists from
        /// initial data or a document. Their fields come only from GetRepeatDocumentFields.
        /// </summary>
        protected sealed override List<FieldViewModel> InitialDataToList(InitialData initData) => null;

        protected sealed override List<FieldViewModel> DocumentToList(Document document) => null;

        /// <summary>
        /// The external operation is shown from its sub-document; the null entries the steps yield
        /// for missing parts are skipped.
        /// </summary>
        protected override List<FieldViewModel> RepeatDocumentToList(Document document)
        {
            var list = new List<FieldViewModel>();
            foreach (var field in GetRepeatDocumentFields(document.ExternalSubDocument as T))
            {
                AddField(field, list);
            }
            return list;
        }

        /// <summary>
        /// Установка специфического действия для показываемого поля
        /// </summary>
        /// <param name="field">Поле</param>
        /// <param name="action">Действие</param>
        protected Field PrepareField(Field field, Action<Field> action)
        {
            // A null field returns null without running the action, so calls can wrap ?. chains. A
            // null action passes the field through unchanged.
            if (field == null)
            {
                return null;
            }
            action?.Invoke(field);
            return field;
        }
    }
}
