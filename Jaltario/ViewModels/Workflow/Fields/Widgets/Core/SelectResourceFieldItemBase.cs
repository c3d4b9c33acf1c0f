/*
 * Common select item for a card or account resource, filled from a reference item's properties.
 * The title, name, currency and balance text are read once in the constructor. Balance and
 * DisplayTitle are derived from them on first use and then cached.
 */
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.Workflow;
using System;
using Jaltario.Core.Extensions;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Core
{
    public abstract class SelectResourceFieldItemBase : SelectPrimitiveItem
    {
        #region Properties
        public abstract SelectResourceFieldItemType Type { get; }
        public string ClientTitle { get; }
        public string Number { get; protected set; }
        public string Name { get; }
        public string Currency { get; }
        public string Amount { get; }
        /// <summary>
        /// Built on first read and reused afterwards; later reads neither reparse Amount nor look
        /// up Currency again.
        /// </summary>
        public Money Balance
        {
            get
            {
                if (_balance != null)
                    return _balance;
                _balance = new Money
                {
                    Amount = this.Amount.ParseServer(),
                    Currency = CurrenciesDictionary.GetByIsoCode(this.Currency)
                };

                return _balance;
            }
        }
        /// <summary>
        /// Prefers the client's own title, then the name, then the inherited Title. For example, an
        /// empty ClientTitle with Name "Salary" gives "Salary".
        /// </summary>
        public virtual string DisplayTitle
        {
            get
            {
                if (_displayTitle != null)
                    return _displayTitle;
                if (!string.IsNullOrEmpty(this.ClientTitle))
                    return _displayTitle = this.ClientTitle;
                if (!string.IsNullOrEmpty(this.Name))
                    return _displayTitle = this.Name;

                // A null Title is cached as null too, so the chain runs again on the next read.
                return _displayTitle = this.Title;
            }
        }
        #endregion
        #region Fields
        #region Data
        private Money _balance;

        private string _displayTitle;
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Each missing property leaves its value null. Number is left to the subclasses, which
        /// read it from their own keys.
        /// </summary>
        public SelectResourceFieldItemBase(ReferenceItem referenceItem) : base(referenceItem)
        {
            var properties = referenceItem.Properties;
            string title;
            if (properties.TryGetString("title", out title))
                this.ClientTitle = title;

            string name;
            if (properties.TryGetString("name", out name))
                this.Name = name;

            string currency;
            if (properties.TryGetString("currency", out currency))
                this.Currency = currency;

            string amount;
            if (properties.TryGetString("balance", out amount))
                this.Amount = amount;
        }
        #endregion
    }
}
