/*
 * Base view model for a payment form field. SetFieldData copies server metadata, and the flag
 * properties feed computed Visibility properties for binding. Value goes through virtual GetValue
 * and SetValue, which subclasses override to keep typed state in step. Validate first runs a
 * symbol check that can rewrite the value, then InternalValidate for visible or forced fields. The
 * static Create picks a subclass from the field's type and content and loads it with SetFieldData.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Logic;
using Windows.UI.Xaml;

namespace Jaltario.Payments.ViewModels
{
    public class FieldViewModel : ModelBase
    {
        #region Поля

        private string fName;
        private string title;
        private string fdescription;
        private string hint;
        private bool required;
        private bool editable;
        private bool visible;
        private bool changed;
        /// <summary>
        /// Separate from Visible, and Validate needs both to show the field before it runs the
        /// normal checks.
        /// </summary>
        private Visibility internalVisibility;
        private string validateMessage;
        /// <summary>
        /// When true, InternalValidate skips the required-value check.
        /// </summary>
        private bool ignorValidate;
        /// <summary>
        /// Raw string value; subclasses such as the money fields also write it directly, bypassing
        /// the Value setter.
        /// </summary>
        protected string _value;
        private bool _isFocus;

        protected FieldViewModel()
        {
        }

        /// <summary>
        /// Установить значения из поля
        /// </summary>
        /// <param name="field"></param>
        protected virtual void SetFieldData(Field field)
        {
            // field is dereferenced directly, so callers must pass a non-null field; Create<T>
            // checks this before calling.
            Name = field.Name;
            Title = !string.IsNullOrEmpty(field.Title) ? field.Title.Trim() : string.Empty;
            Description = field.Description;
            // The hint is appended to the description and also stored in Hint: description
            // "Account" with hint "10 digits" gives "Account 10 digits", and an empty description
            // gives just the hint.
            if (!string.IsNullOrEmpty(field.Hint))
            {
                if (!string.IsNullOrEmpty(Description))
                {
                    Description = Description + " " + field.Hint;
                }
                else
                {
                    Description = field.Hint;
                }
            }
            Hint = field.Hint;
            Required = field.Required;
            Editable = field.Editable;
            Visible = field.Visible;
            Changed = field.Changed;
        }

        /// <summary>
        /// Устанавливает заранее выбранное значение, при этом если значение
        /// уже было заполнено ничего не произойдет.
        /// </summary>
        /// <param name="preSelectedValue">Устанавливается заранее выбранное значение.</param>
        public virtual void SetPreSelectedValue(string preSelectedValue)
        {
            // Reads through the Value getter, so an editable money field at zero counts as empty
            // and takes the preselected value.
            if (string.IsNullOrEmpty(this.Value) && !string.IsNullOrEmpty(preSelectedValue))
            {
                this.Value = preSelectedValue;
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Имя поля.
        /// </summary>
        public string Name
        {
            get { return fName; }
            set
            {
                // Ordinal comparison means a change in letter case alone still raises a
                // notification.
                if (string.Equals(fName, value, System.StringComparison.Ordinal)) return;
                fName = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// Отображаемый заголовок поля.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (string.Equals(title, value, System.StringComparison.Ordinal)) return;
                title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        /// <summary>
        /// Описание поля.
        /// </summary>
        public string Description
        {
            get { return fdescription; }
            set
            {
                if (string.Equals(fdescription, value, System.StringComparison.Ordinal)) return;
                fdescription = value;
                // The computed visibilities depend on Description, so their changes are raised
                // with it, as Required and Editable also do.
                NotifyOfPropertyChange(() => RequiredVisibility);
                NotifyOfPropertyChange(() => DescriptionVisibility);
                NotifyOfPropertyChange(() => Description);
            }
        }

        /// <summary>
        /// Подсказка.
        /// </summary>
        public string Hint
        {
            get { return hint; }
            set
            {
                if (string.Equals(hint, value, System.StringComparison.Ordinal)) return;
                hint = value;
                NotifyOfPropertyChange(() => Hint);
            }
        }

        /// <summary>
        /// Обязательное поле.
        /// </summary>
        public bool Required
        {
            get { return required; }
            set
            {
                if (required == value) return;
                required = value;
                NotifyOfPropertyChange(() => RequiredVisibility);
                NotifyOfPropertyChange(() => DescriptionVisibility);
                NotifyOfPropertyChange(() => Required);
            }
        }

        /// <summary>
        /// Признак возможности редактирования поля.
        /// </summary>
        public bool Editable
        {
            get { return editable; }
            set
            {
                // Editable feeds all three computed visibilities, so each is raised again.
                if (editable == value) return;
                editable = value;
                NotifyOfPropertyChange(() => EditableVisibility);
                NotifyOfPropertyChange(() => RequiredVisibility);
                NotifyOfPropertyChange(() => DescriptionVisibility);
                NotifyOfPropertyChange(() => Editable);
            }
        }

        /// <summary>
        /// Видимое поле.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                NotifyOfPropertyChange(() => Visible);
            }
        }

        /// <summary>
        /// Внешнее изменения поля, которые проихсходят посредством подключенного ресурса.
        /// </summary>
        public bool Changed
        {
            get { return changed; }
            set
            {
                if (changed == value) return;
                changed = value;
                NotifyOfPropertyChange(() => Changed);
            }
        }


        /// <summary>
        /// Internal полчение видимости
        /// </summary>
        public Visibility InternalVisibility
        {
            get => internalVisibility;
            set
            {
                if (internalVisibility == value) return;
                internalVisibility = value;
                NotifyOfPropertyChange(() => InternalVisibility);
            }
        }

        /// <summary>
        /// Сообщение, отображаемое при ошибках валидации поля
        /// Если не указано, что-то вроде "Укажите ХХХХХ".
        /// </summary>
        public string ValidateMessage
        {
            get { return validateMessage; }
            set
            {
                if (string.Equals(validateMessage, value, System.StringComparison.Ordinal)) return;
                validateMessage = value;
                NotifyOfPropertyChange(() => ValidateMessage);
            }
        }

        public bool IgnorValidate
        {
            get => ignorValidate;
            set
            {
                if (ignorValidate == value) return;
                ignorValidate = value;
                NotifyOfPropertyChange(() => IgnorValidate);
            }
        }



        /// <summary>
        /// Видимость признака Editable
        /// </summary>
        public Visibility EditableVisibility
        {
            get { return Editable ? Visibility.Visible : Visibility.Collapsed; }
        }
       
        /// <summary>
        /// Видимость Звездочки.
        /// </summary>
        public Visibility RequiredVisibility
        {
            get
            {
                // On an editable optional field the marker shows while unfocused, or while focused
                // if there is no description; required or non-editable fields never show it.
                if (!Editable)
                    return Visibility.Collapsed;
                if (!Required)
                {
                    if (!IsFocus)
                        return Visibility.Visible;
                    if (string.IsNullOrEmpty(Description))
                        return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Видимость подсказки.
        /// </summary>
        public Visibility DescriptionVisibility
        {
            get
            {
                // For an editable optional field with a description this alternates with
                // RequiredVisibility: unfocused shows the marker and focused shows the
                // description. A required field shows its description whenever it has one.
                if (!Editable)
                    return Visibility.Collapsed;
                if (!IsFocus & !Required)
                    return Visibility.Collapsed;
                if (string.IsNullOrEmpty(Description))
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Поле в фокусе
        /// </summary>
        public bool IsFocus
        {
            get { return _isFocus; }
            set
            {
                if (_isFocus == value)
                {
                    return;
                }
                _isFocus = value;
                // Both visibilities depend on focus, so they are raised after it.
                NotifyOfPropertyChange(() => IsFocus);
                NotifyOfPropertyChange(() => DescriptionVisibility);
                NotifyOfPropertyChange(() => RequiredVisibility);
            }
        }

        /// <summary>
        /// Значение поля.
        /// </summary>
        public string Value
        {
            // Reads go through GetValue, which subclasses may override to return something other
            // than the stored string.
            get { return GetValue(); }
            set
            {
                // The check compares against the raw _value, not GetValue, and null differs from
                // empty, so setting "" over null still calls SetValue.
                if (string.Equals(_value, value))
                {
                    return;
                }
                // SetValue overrides may store the text themselves or through other properties, as
                // the date field does.
                SetValue(value);
                NotifyOfPropertyChange(() => Value);
            }
        }

        protected virtual string GetValue()
        {
            return _value;
        }

        protected virtual void SetValue(string value)
        {
            _value = value;
        }

        #endregion

        #region Функции объекта


        /// <summary>
        /// Проверка проинициализированности.
        /// </summary>
        /// <param name="mustValidate">Обязателвьно валидировать</param>
        /// <returns>Список сообщений об ошибках; пустой, если ошибок нет.</returns>
        public List<IStatusMessage> Validate(bool mustValidate)
        {
            // The symbol check runs before visibility is looked at, so hidden fields get it too,
            // and a failure returns only that one warning.
            string unavailable = EncodingValidate();
            if (!string.IsNullOrEmpty(unavailable))
            {
                return new List<IStatusMessage> { new Warning { Text = unavailable } };
            }
            //Если поле скрыто, не заносим его в пакет подтверждения
            if ((Visible && InternalVisibility == Visibility.Visible)||mustValidate)
            {
                // Reached when the field is shown by both Visible and InternalVisibility, or when
                // mustValidate forces it; otherwise the empty list means no errors.
                return InternalValidate(mustValidate);
            }
            return new List<IStatusMessage>();
        }

        /// <summary>
        /// Reports a missing value only for a required field not marked IgnorValidate whose
        /// GetValue is empty and that is editable or forced by mustValidate.
        /// </summary>
        protected virtual List<IStatusMessage> InternalValidate(bool mustValidate)
        {
            // ReSharper disable once ExceptionNotDocumentedOptional
            if (!IgnorValidate && Required && string.IsNullOrEmpty(GetValue()) && (Editable || mustValidate))
            {
                // ReSharper disable once ExceptionNotDocumentedOptional
                IStatusMessage message;
                // A custom ValidateMessage is used first. Otherwise the prompt names the
                // lower-cased title, so title "Phone" gives the prompt followed by "phone" in
                // quotes. A blank title gives the generic all-fields prompt.
                if (string.IsNullOrEmpty(ValidateMessage))
                {
                    if (!string.IsNullOrWhiteSpace(Title))
                    {
                        message = new Warning { Text = $"{LocalizeStrings.Get("Пожалуйста, заполните поле")} \"{Title.ToLower()}\"" };
                    }
                    else
                    {
                        message = new Warning { Text = LocalizeStrings.Get("Пожалуйста, заполните все поля") };
                    }
                }
                else
                {
                    message = new Warning { Text = ValidateMessage };
                }
                return new List<IStatusMessage> { message };
            }
            return new List<IStatusMessage>();
        }

        private string EncodingValidate()
        {
            string value = Value;
            // The helper receives the value by reference and may change it. When it returns a
            // message, the changed value is written back through Value, which raises the usual
            // notification.
            var unavailable = Helpers.CheckUnavailableSymbols(ref value, Title);
            if (!string.IsNullOrEmpty(unavailable))
            {
                this.Value = value;
            }

            return unavailable;
        }

        #endregion

        #region Фабрики

        /// <summary>
        /// Получить конкретный объект поля по полю.
        /// </summary>
        /// <param name="field"></param>        
        /// <returns></returns>
        public static FieldViewModel Create(Field field)
        {
            // The order of checks settles overlaps. List, resource, amount and date types come
            // first, then card, account and BIC types. Next the phone heuristic, which can claim
            // any remaining type, then IsSum, which makes even a string-typed field money. Plain
            // string comes next, and calculated amount or integer become numbers; any other type
            // gives null.
            if (field == null) return null;
            if (field.Type.Value == FieldType.List)
            {
                return Create<FieldList>(field);
            }

            if (field.Type.Value == FieldType.Resource) return Create<FieldResource>(field);
            if (field.Type.Value == FieldType.Amount) return Create<FieldMoney>(field);
            if (field.Type.Value == FieldType.Date) return Create<FieldDate>(field);
            if (field.Type.Value == FieldType.CardNumber || field.Type.Value == FieldType.AccountNumber || field.Type.Value == FieldType.AccountBIC) return Create<FieldString>(field);

            if (IsPhoneField(field)) return Create<FieldPhone>(field);

            if (field.IsSum) return Create<FieldMoney>(field);

            if (field.Type.Value == FieldType.String) return Create<FieldString>(field);
            if (field.Type.Value == FieldType.CalculatedAmount || field.Type.Value == FieldType.Integer) return Create<FieldNumber>(field);
            return null;
        }

        public static T Create<T>(Field field) where T : FieldViewModel, new()
        {
            // Creates the subclass and loads it from the field; a null field gives null instead of
            // an empty instance.
            if (field == null) return null;
            var result = new T();
            result.SetFieldData(field);
            return result;
        }

        public static T Create<T>() where T : FieldViewModel, new()
        {
            // Unlike the overload above, no SetFieldData runs, so every property keeps its
            // default.
            return new T();
        }

        private static bool IsPhoneField(Field field)
        {
            if (field == null) return false;

            // The word lists go through LocalizeStrings, so matching follows the current
            // localization.
            string[] phoneWords = {
                LocalizeStrings.Get("номер телефона"),
                LocalizeStrings.Get("номер абонента"),
                LocalizeStrings.Get("абонентский номер")
            };

            string[] accountWords = {
                LocalizeStrings.Get("счет"),
                LocalizeStrings.Get("договор"),
                LocalizeStrings.Get("7 цифр")
            };

            // Title and description are lower-cased before matching. Phone words may appear in
            // either, but an account word in the title rules the field out.
            var title = field.Title?.ToLower() ?? string.Empty;
            var description = field.Description?.ToLower() ?? string.Empty;
            var hasPhoneWords = (phoneWords.Any(title.Contains) || phoneWords.Any(description.Contains));
            var hasAccountWords = accountWords.Any(title.Contains);
            var isPhoneWords = hasPhoneWords && !hasAccountWords;
            // Both length limits must be 0, 10 or 11: phone words with MinLength 10 and MaxLength
            // 11 give a phone field, while the same field with MaxLength 12 does not.
            var isAccountLength = field.MinLength == 0 || field.MinLength == 10 || field.MinLength == 11;
            var isAccountLengthMax = field.MaxLength == 0 || field.MaxLength == 10 || field.MaxLength == 11;
            var isAccountNumber = isAccountLength && isAccountLengthMax;
            return isPhoneWords && isAccountNumber;
        }

        #endregion

    }
}
