/*
 * Mirrors a money field's string value into a double. Getters built on that double hide near-zero
 * amounts while the field is editable, so the input box shows empty instead of zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.Core.Logic;

namespace Jaltario.Payments.ViewModels
{
    public abstract class FieldMoneyBase : FieldDigital, IComparable<FieldMoneyBase>
    {
        #region Поля

        #region Внутриннее значение (для серверных операций)

        /// <summary>
        /// Kept in step with _value by SetValue and SetDisplayValue, and used for display and
        /// comparison.
        /// </summary>
        protected double _internalValue;

        #endregion

        #endregion

        #region Свойства

        public abstract string CurrencyPostfix { get; }

        #endregion

        #region Функции объекта



        protected override void SetTextValue(string value)
        {
            var result = value;
            result = result.Replace(',', '.');
            // Commas become dots, then trailing fractional zeros are dropped, then a bare trailing
            // dot: "12,50" gives "12.5" and "10,00" gives "10", while "100" stays as it is because
            // it has no dot.
            while (result.EndsWith("0") && result.Contains("."))
            {
                result = result.Remove(result.Length - 1);
            }
            if (result.EndsWith("."))
            {
                result = result.Remove(result.Length - 1);
            }
            
            Value = result;
        }

        protected override string GetValue()
        {
            // Zero and negative amounts read as empty on editable fields, so a required editable
            // amount of zero fails the required check in validation.
            if (_internalValue < double.Epsilon && Editable)
                return string.Empty;

            return base.GetValue();
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);
            _internalValue = value.ParseServer();
            NotifyOfPropertyChange(() => DisplayValue);
        }

        protected override string GetDisplayValue()
        {
            if (Editable)
                return Math.Abs(_internalValue) < 0.01 ? string.Empty : _internalValue.ToDisplayString();
            return _internalValue.ToDisplayString();
        }

        protected override void SetDisplayValue(string value)
        {
            _internalValue = value.ParseDisplay();
            _value = _internalValue.ToServerString();
        }

        public int CompareTo(FieldMoneyBase other)
        {
            return _internalValue.CompareTo(other._internalValue);
        }


        #endregion
    }
}
