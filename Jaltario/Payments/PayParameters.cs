/*
 * Holds the settings a payment screen is opened with: header, action and form types, prefill
 * values in FieldsPrepareParameters, and a typed bag of extra parameter objects for particular
 * kinds of payment. Callers fetch an extra object with GetCustomParameters, which creates and
 * stores one on first request, or push one with AddCustomParameter, which replaces any stored
 * object of the same runtime type. The small classes below the container are those extra objects,
 * and EmptyParams carries no data at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.ViewModelsCore;
using Jaltario.ServicePayment;
using Jaltario.TemplatePayment;

namespace Jaltario.Payments
{
    public partial class PayParameters
    {
        /// <summary>
        /// Holds at most one entry per exact runtime type, because every insertion goes through
        /// AddCustomParameter, which removes a same-typed entry before adding.
        /// </summary>
        private readonly List<ICustomPayParameters> _customParametersContainer;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public PayParameters()
        {
            // Created in the constructor so callers can write prefill values without a null check.
            FieldPrepareParameters = new FieldsPrepareParameters();
            _customParametersContainer = new List<ICustomPayParameters>();
        }

        public string Header;

        public PayAction Action;

        public PaymentFormType PaymentType;

        /// <summary>
        /// Тип платежа для старта.
        /// Берется из initialData -> form
        /// </summary>
        public PaymentFormType StartPaymentType;

        public FieldsPrepareParameters FieldPrepareParameters;

        public string TypeAnalyticsName { get; set; }

        /// <summary>
        /// Returns the first stored entry that is T or derives from T; when none matches, a new T
        /// is stored and returned, so later calls yield that same instance, and edits to it
        /// persist, until AddCustomParameter replaces it.
        /// </summary>
        public T GetCustomParameters<T>() where T : ICustomPayParameters, new()
        {
            var parameters = _customParametersContainer.FirstOrDefault(x => x is T);
            if (parameters != null)
                return (T)parameters;
            var newParam = new T();
            AddCustomParameter(newParam);
            return newParam;
        }

        public void AddCustomParameter<T>(T param) where T: ICustomPayParameters
        {
            // Compares exact runtime types rather than using 'is', so a subclass instance does not
            // replace an entry of its base class; the new entry always goes to the end of the
            // list.
            var existingParam = _customParametersContainer.FirstOrDefault(x => x.GetType() == param.GetType());
            if (existingParam != null)
            {
                _customParametersContainer.Remove(existingParam);
            }
            _customParametersContainer.Add(param);
        }
        
    }

    public class EmptyParams : ICustomPayParameters
    { }

    public class AccountClosingParams : ICustomPayParameters
    {
        /// <summary>
        /// Счет является счетом зачисления при закрытии счета
        /// </summary>
        public bool IsTargetClosing { get; set; }
    }

    public class RurPayJurParams : ICustomPayParameters
    {
        public IPaymentElement ServicePayment;
        /// <summary>
        /// Информция из баннера для предзаполнения
        /// </summary>
        public string PreparePhone;
        /// <summary>
        /// Бар код баннера для предзаполнения
        /// </summary>
        public string Barcode;

        public CustomServiceType CustomServiceType;
        public SelectedTab SelectedTab;
        public bool IsFromBanner;
        /// <summary>
        /// Defaults to true, so hinted fields are kept unless a caller turns this off.
        /// </summary>
        public bool IsSaveHintedFields = true;
    }

    public class RepeatPaymentParams : ICustomPayParameters
    {
        public HistoryOperation Operation;
        public RepeatPaymentType Type;
        public bool IsFromNextBestAction;
    }

    public class TemplatePaymentParams : ICustomPayParameters
    {
        public ITemplate Template;
    }

    
    public class FieldsPrepareParameters
    {
        /// <summary>
        /// Счет выбранный в предыдущем окне
        /// </summary>
        public string PreSelectedFromResource;

        /// <summary>
        /// Счет получатель выбранный в предыдущем окне (предзаполняется в платежах со счета)
        /// </summary>
        public string PreSelectedToResource;

        /// <summary>
        /// Сумма для предзаполнения полей
        /// </summary>
        public double PrepareAmountDouble;
        public string PrepareAmount;
        public string BuyAmount;
        public string SellAmount;
    }
}
