using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Payments.ViewModels;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Реализует шаги для повтора переводов физ лицам, переводов в ВТБ, оплаты по полю, оплаты по штрих коду, оплаты по QR-коду, Уплаты штрафов и оплаты на счет поставщику
    /// </summary>
    public class RepeatPaymentStep : PayStep<RepeatPaymentParams>
    {
        /// <summary>
        /// Выполняет метод первого шага страницы откуда был вызван повтор операции.
        /// </summary>
        protected override async Task<PaymentResponse> InternalInit()
        {
            // Type selects which server call starts the repeat; any type not listed returns null,
            // leaving the base step to handle a missing response.
            switch (InnerParam.Type)
            {
                case RepeatPaymentType.VTB:
                    return await EribRequestManager.PaymentRepeatInit(InnerParam.Operation.Id);
                case RepeatPaymentType.CommunalsAndServices:
                    return await EribRequestManager.ServicesPaymentsRepeatInit(InnerParam.Operation.Id, null);
                case RepeatPaymentType.Jur:
                    return await EribRequestManager.JurPaymentRepeatInit(InnerParam.Operation.Id);
                case RepeatPaymentType.P2P:
                    // P2P opens with a view call rather than a repeat init, so InitCallBack
                    // handles its response separately.
                    return await EribRequestManager.PaymentRepeatView(InnerParam.Operation.Id);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Делает десериализацию полученного от внутреннего метода PaymentResponse
        /// </summary>
        protected override async Task<List<FieldViewModel>> InitCallBack(PaymentResponse obj)
        {
            if (InnerParam.Type == RepeatPaymentType.P2P)
            {
                // Type is replaced here by the operation's real type, so later switches such as
                // InternalNext go by that type and no longer see P2P.
                InnerParam.Type = InnerParam.Operation.Type.Value;

                var list = RepeatResponseToList(obj, InnerParam);
                UpdateHeaderStatus(obj);
                await UpdateAppBar(obj);

                return list;
            }

            // For every type other than P2P, the base step builds the fields; a null list is
            // passed on unchanged.
            var initialList = await base.InitCallBack(obj);
            if (initialList == null) {
                return null;
            }

            // A repeat reached from a next-best-action suggestion clears every money field, so the
            // user types a new amount instead of reusing the old one.
            if (InnerParam.IsFromNextBestAction) {
                foreach (var moneyBase in initialList.OfType<FieldMoneyBase>())
                {
                    moneyBase.Value = "";
                }
            }

            // Jur responses keep their own form; only the other types are switched to the re-pay
            // form below.
            if (InnerParam.Type == RepeatPaymentType.Jur)
            {
                return initialList;
            }

            // Update Form for Repeat operation
            if (obj.InitialData != null)
            {
                // The form is changed on the response object after the fields are built, so the
                // built fields are not rebuilt; later steps that read the form see ETSM_RePay.
                obj.InitialData.Form.Value = PaymentFormType.ETSM_RePay;
            }
            else if (obj.Document != null)
            {
                obj.Document.Form.Value = PaymentFormType.ETSM_RePay;
            }
            return initialList;
        }

        /// <summary>
        /// Выполняет шаг подтверждения выполнения операции.
        /// Полученные параметры передаются через dict.
        /// </summary>
        protected override Task<PaymentResponse> InternalNext(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, Dictionary<string, string> dict)
        {
            // Only CommunalsAndServices and VTB use repeat-specific confirm calls; all other
            // types, including P2P after its Type was replaced, use the base confirm.
            switch (InnerParam.Type)
            {
                case RepeatPaymentType.CommunalsAndServices:
                    return EribRequestManager.ServicesPaymentsRepeatNext(InnerParam.Operation.Id, dict);
                case RepeatPaymentType.VTB:
                    return EribRequestManager.PaymentRepeatSave(dict, InnerParam.Operation.Id);
                default:
                    return base.InternalNext(previousResponse, previousFields, dict);
            }
        }

        /// <summary>
        /// Делает десериализацию полученного от внутреннего метода PaymentResponse в список для вывода на экран.
        /// </summary>
        protected override Task<List<FieldViewModel>> NextCallBack(PaymentResponse obj)
        {
            // The base result is taken first and the form is switched after it, as in
            // InitCallBack.
            var result = base.NextCallBack(obj);
            if (obj.InitialData != null) {
                obj.InitialData.Form.Value = PaymentFormType.ETSM_RePay;
            }
            return result;
        }

        /// <summary>
        /// Не используется
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Не используется
        /// </summary>
        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Возвращает шаг генерации сообщения об ошибке исходя из формы полученной операции.
        /// </summary>
        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            // The bill is built by the step that matches the document's own form, not by this
            // repeat step.
            var payStep = PayStep.GetStep(documentCheck.Form, Params);
            return payStep.BillToList(documentCheck, list);
        }
    }
}
