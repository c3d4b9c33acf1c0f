using System;
using Jaltario.Common;
using Jaltario.Common.Models;

namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Класс представляющий тексовое поле c минимальной и максмальной длинами
    /// </summary>
    public abstract class FieldText : FieldViewModel
    {
        /// <summary>
        /// Максимальная длина по умолчанию
        /// </summary>
        protected virtual int DefaultMaxLength { get { return 255; } }

        /// <summary>
        /// Минимальная длина
        /// </summary>
        private int _minLength = 0;

        /// <summary>
        /// Максимальная длина
        /// </summary>
        private int _maxLength;

        /// <summary>
        /// Получить/Установить Минимальную длину строки
        /// </summary>
        public int MinLength
        {
            get { return _minLength; }
            set
            {
                if(_minLength == value)
                    return;
                _minLength = value;
                NotifyOfPropertyChange(() => MinLength);
            }
        }

        /// <summary>
        /// Получить/Установить максимальную длину строки
        /// </summary>
        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                if(_maxLength == value)
                    return;
                _maxLength = value;
                NotifyOfPropertyChange(()=>MaxLength);
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        protected FieldText()
        {
            MinLength = 0;
            MaxLength = int.MaxValue;
        }

        protected override void SetFieldData(Field field)
        {
            base.SetFieldData(field);
            // Unlike the null-conditional below, this dereferences field directly, so a null field
            // throws here.
            MinLength = field.MinLength;
            // A maximum length of zero from the field means unset and falls back to
            // DefaultMaxLength, e.g. 255.
            MaxLength = field.MaxLength != 0 ? field.MaxLength : DefaultMaxLength;
            SetTextValue(field?.SingleTypeValue?.Value??string.Empty);
            // A read-only field with no value is hidden instead of showing an empty box.
            if(!Editable && string.IsNullOrEmpty(Value))
                Visible = false;
        }

        /// <summary>
        /// Установить данные из поля
        /// </summary>
        protected virtual void SetTextValue(string value)
        {
            // Writes the backing field without notification, so loading data does not act as a
            // user edit.
            _value = value;
        }

        /// <summary>
        /// Строковое представление для привязки интерфейса
        /// </summary>
        public string DisplayValue
        {
            get { return GetDisplayValue(); }
            set
            {
                if(string.Equals(_displayValue,value,StringComparison.Ordinal)) 
                    return;

                SetDisplayValue(value);
                NotifyOfPropertyChange(() => DisplayValue);
            }
        }

        /// <summary>
        /// Получить значение для отображения
        /// </summary>
        protected virtual string GetDisplayValue()
        {
            // Until something is typed, the display falls back to the stored value.
            if(string.IsNullOrEmpty(_displayValue))
                return Value;
            return _displayValue;
        }
        /// <summary>
        /// Установить значение для отображения
        /// </summary>
        protected virtual void SetDisplayValue(string value)
        {
            _displayValue = value;
            // Read-only fields keep their value; only what is displayed changes.
            if(Editable)
                Value = value;
        }

        /// <summary>
        /// Строковое представление для отображения
        /// </summary>
        protected string _displayValue;

    }
}
