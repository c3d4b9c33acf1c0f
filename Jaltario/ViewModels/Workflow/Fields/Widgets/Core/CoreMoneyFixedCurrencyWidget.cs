/*
 * Widget for a money amount in one fixed currency. It wraps a DecimalPrimitiveField for the amount
 * and adds a currency postfix shown beside it. Setup takes the first money-typed field from the
 * widget and the currency code from the widget properties. Validation info is passed straight
 * through from the wrapped field.
 */
using System.Linq;
using Jaltario.Common.Managers;
using Jaltario.Core.Validation.Manager;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Core
{
    public class CoreMoneyFixedCurrencyWidget : WidgetBase, IDataValidation
    {
        #region Fields
        #region Private Constants
        private const string CurrencyPropertyKey = "currencyIsoCode";
        #endregion
        private string currencyPostfix;
        #endregion
        #region Properties
        public override string DataTemplateKey
        {
            get
            {
                return "CoreMoneyFixedCurrencyWidgetTemplate";
            }
        }
        public DecimalPrimitiveField Field
        {
            get;
        }
        public string CurrencyPostfix
        {
            get
            {
                return currencyPostfix;
            }
            private set
            {
                if (string.Equals(currencyPostfix, value))
                {
                    return;
                }
                currencyPostfix = value;
                NotifyOfPropertyChange("CurrencyPostfix");
            }
        }
        public IInfoDataValidation InfoValidation
        {
            get
            {
                return Field.InfoValidation;
            }
        }
        #endregion
        #region Constructor
        public CoreMoneyFixedCurrencyWidget(DecimalPrimitiveField field)
        {
            Field = field;
        }
        #endregion
        #region Methods
        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            // A missing money field or field list gives null here, which TrySetField rejects, so
            // setup fails.
            var field = widget.Fields?.FirstOrDefault(f => f.Type == Jaltario.Workflow.FieldType.money);

            if (!Field.TrySetField(field))
                return false;

            // The code starts empty, so it is still defined when the widget has no property list.
            string currencyIsoCode = string.Empty;
            widget.Properties?.TryGetString(CurrencyPropertyKey, out currencyIsoCode);

            // An unknown code gives a null lookup, and that leaves an empty postfix instead of
            // null.
            CurrencyPostfix = CurrenciesDictionary.GetByIsoCode(currencyIsoCode)?.SymbolOrIsoCode
                              ?? string.Empty;
            return true;
        }
        #endregion
    }
}
