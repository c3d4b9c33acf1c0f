using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;

namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Представление элемента доступного значения поля
    /// </summary>
    public class ValueItemViewModel : ModelBase
    {
        /// <summary>
        /// Строковое представление элемента
        /// </summary>
        private string _value;

        /// <summary>
        /// Получить/Установить строковое представление элемента
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                if(string.Equals(_value, value, StringComparison.Ordinal))
                    return;
                _value = value;
                NotifyOfPropertyChange(()=>Value);
            }
        }

        /// <summary>
        /// Признак выбранности элемента
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Получить/Установить признак выбранности элемента
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if(_selected == value)
                    return;
                _selected = value;
                NotifyOfPropertyChange(()=>Selected);
            }
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        protected ValueItemViewModel()
        {
            
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="item">Элемент доступных значений</param>
        protected ValueItemViewModel(ValueItem item)
        {
            // Takes a non-null item; a null one throws here.
            Value = item.Value;
            Selected = item.Selected;
        }
    }


    /// <summary>
    /// Класс представляющий тексовое поле c множественными значениями
    /// </summary>
    public abstract class FieldMultiValue<T> : FieldViewModel where T : ValueItemViewModel
    {
        /// <summary>
        /// Доступные значения поля
        /// </summary>
        private List<T> _availableValues;

        /// <summary>
        /// Доступные значения поля
        /// </summary>
        public List<T> AvailableValues
        {
            get { return _availableValues; }
            set
            {
                if(Equals(_availableValues, value)) 
                    return;
                _availableValues = value;
                NotifyOfPropertyChange(() => AvailableValues);
            }
        }

        /// <summary>
        /// Установить доступные значения, сконвертированные из исходных
        /// </summary>
        /// <param name="values">Исходные заначения</param>
        protected abstract void SetConvertedAvailableValues(ValueItem[] values);

        /// <summary>
        /// Выбранный элемент
        /// </summary>
        private T _selectedItem;

        /// <summary>
        /// Получить/Установить выбранный элемент
        /// </summary>
        public T SelectedItem
        {
            get
            {
                // Reading the property may change state: when nothing is selected, the first
                // available value is picked as the default.
                if(_selectedItem == null)
                    SetDefaultValue();
                return _selectedItem;
            }
            set
            {
                if(Equals(_selectedItem, value))
                    return;
                // Selection goes through SetValue so the Selected flags of all items stay
                // consistent with the chosen one; a null item clears every flag.
                SetValue(value?.Value);
                NotifyOfPropertyChange(() => SelectedItem);
            }
        }


        /// <summary>
        /// Конструктор
        /// </summary>
        protected FieldMultiValue()
        {
            AvailableValues = new List<T>();
        }

        /// <summary>
        /// Установить данные поля
        /// </summary>
        /// <param name="field">Поле</param>
        protected override void SetFieldData(Field field)
        {
            base.SetFieldData(field);

            if(field==null)
                return;

            var valuesForSelect = field.MultiTypeValue?.AvailableValues;
            if(valuesForSelect != null)
                SetConvertedAvailableValues(valuesForSelect);

            var fieldValueToString = field.SingleTypeValue?.Value;
            if(fieldValueToString!=null)
            {
                // A single value from the field replaces any list set just above, as one
                // preselected item.
                SetConvertedAvailableValues(new[]{new ValueItem{Value = fieldValueToString,Selected = true}});
            }

            // Set on the field directly so loading data does not raise change notifications or
            // pick a default.
            _selectedItem = AvailableValues.FirstOrDefault(x => x.Selected);
        }

        /// <summary>
        /// Установить значение поля по умолчанию
        /// </summary>
        public void SetDefaultValue()
        {
            // A default is applied only when nothing is chosen yet and the list is not empty.
            if(string.IsNullOrEmpty(Value) && AvailableValues.Count>0)
            {
                SetValue(AvailableValues[0].Value);
            }
        }

        /// <summary>
        /// Получить значение
        /// </summary>
        /// <returns>Значение</returns>
        protected override string GetValue()
        {
            // The Selected flags are the source of truth; the cached selection is refreshed from
            // them on each read.
            var item = AvailableValues.FirstOrDefault(v => v.Selected);
            if(item != null)
            {
                _selectedItem = item;
                return item.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Установить значение
        /// </summary>
        /// <param name="value">Значение</param>
        protected override void SetValue(string value)
        {
            _selectedItem = null;
            foreach(var item in AvailableValues)
            {
                // Ordinal string equality; if several items share the value they are all flagged
                // and the last one becomes the selection.
                if(item.Value == value)
                {
                    item.Selected = true;
                    _selectedItem = item;
                    base.SetValue(value);
                }
                else
                    item.Selected = false;
            }

            NotifyOfPropertyChange(()=>SelectedItem);
            
        }

        /// <summary>
        /// Убрать значение из доступных списка
        /// </summary>
        public void RemoveAvailableValueItem(string removableValue)
        {
            if(AvailableValues.IsEmpty())
                return;
            // Removes only the first match; items with a null Value would throw here.
            var valueForRemoving = AvailableValues.FirstOrDefault(availableValue => availableValue.Value.Equals(removableValue));
            if(valueForRemoving == null)
                return;
            // Removing from the list in place raises no AvailableValues notification.
            AvailableValues.Remove(valueForRemoving);
        }
    }
}
