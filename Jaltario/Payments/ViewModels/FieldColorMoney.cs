using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Jaltario.Common;
using Jaltario.Core.Extensions;

namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Класс представляющий денежное выделенное поле
    /// </summary>
    public class FieldColorMoney : FieldMoneySingleCurrencyBase
    {
        /// <summary>
        /// Строковое представление значения денежного выделенного поля c валютой
        /// </summary>
        public string ValueWithCurrency
        {
            get
            {
                // An empty or null value gives an empty string rather than a lone currency
                // postfix, e.g. "100" gives "100 " + CurrencyPostfix.
                if(!string.IsNullOrEmpty(Value))
                    return Value + " " + CurrencyPostfix;
                return string.Empty;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="disabledForeground">Цвет текста поля для представления неактивного состояния</param>
        public FieldColorMoney(string disabledForeground=null)
        {
            // Null by default, in which case no separate disabled colour is supplied to the
            // binding.
            DisabledForeground = disabledForeground;
        }

        /// <summary>
        /// Цвет текста поля для представления неактивного состояния
        /// </summary>
        private string _disabledForeground;

        /// <summary>
        /// Получить/установить Цвет текста поля для представления неактивного состояния
        /// </summary>
        public string DisabledForeground
        {
            get {return _disabledForeground; }
            set
            {
                if(string.Equals(_disabledForeground, value, StringComparison.Ordinal))
                    return;
                _disabledForeground = value;
                NotifyOfPropertyChange(()=>DisabledForeground);
            }
            
        }
    }
}
