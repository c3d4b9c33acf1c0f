/*
 * Handles a card transfer that answers an incoming crowdgifting request, built on
 * RurPaymentOurCardStep. InternalInit first accepts the request with a false final argument. If
 * the server reports the request is closed, it asks the user and repeats the accept with true only
 * when the dialog returns DialogResult.Right. ConfirmCallBack records the accepted request id when
 * the status code is 0, and disables autopay and templates. The inner step sends the OurCard
 * subtype, a fund-payment flag and RequiredSum, and repeated documents have repeat, template and
 * autopay marked unavailable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Crowdgifting;
using Jaltario.Payments.Steps.InnerInterface;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
	public class RurPaymentCrowdgiftingStep : RurPaymentOurCardStep
	{
		protected override RurPaymentReceiverSubType SubType => RurPaymentReceiverSubType.Card | RurPaymentReceiverSubType.Crowdgifting;

        private readonly ICrowdgiftingManager _crowdgiftingManager;

        public RurPaymentCrowdgiftingStep()
        {
            // The manager is taken from the Caliburn.Micro IoC container when the step is
            // constructed.
            _crowdgiftingManager = IoC.Get<ICrowdgiftingManager>();
        }

        protected override async Task<PaymentResponse> InternalInit()
        {
            // The cast expects IncomingCrowdgifting to be a CrowdgiftingRequest, or it throws.
            var request = (CrowdgiftingRequest)InnerParam.IncomingCrowdgifting;
            var id = request.Id;
            var requiredSum = InnerParam.RequiredSum;
            var message = InnerParam.Message;
            var resourceId = InnerParam.ResourceId;
            var response = await EribRequestManager.CrowdgiftingIncomingRequestAccept(id, requiredSum, message, resourceId, false);
            // When the request is still open, the first response is returned and no dialog is
            // shown.
            if (!response.RequestIsClosed)
            {
                return response;
            }
            var mes = LocalizeStrings.Get("Вы уверены что хотите совершить перевод?");
            var result = await MessageDialogService.ShowDialog(mes, LocalizeStrings.Get("Запрос закрыт!"), LocalizeStrings.Get("ок"), LocalizeStrings.Get("отмена"));
            // Any dialog result other than Right cancels with null.
            if (result != DialogResult.Right)
            {
                return null;
            }
            return await EribRequestManager.CrowdgiftingIncomingRequestAccept(id, requiredSum, message, resourceId, true);
        }

		protected override Task<List<FieldViewModel>> ConfirmCallBack(PaymentResponse obj)
		{
            // Only status code 0 stores the request id, while the autopay and template flags are
            // set on every response.
            if (obj.Status.Code == 0)
            {
                _crowdgiftingManager.LastAcceptedIncomingRequestId = InnerParam.IncomingCrowdgifting.Id;
            }
            obj.Autopayable = false;
            obj.Document.TemplateNotAvailable = true;
            return base.ConfirmCallBack(obj);
		}

        protected override void AddHeader(List<FieldViewModel> list)
        {
            // The header shows the crowdgifting request with InnerParam.Number as its value, in
            // place of the base header.
            list.Add(new FieldP2PCrowdgiftingHeader(InnerParam.IncomingCrowdgifting) { Value = InnerParam.Number });
        }

        protected override List<FieldViewModel> InitialDataToListInnerStep(InitialData initData, PayParameters param, IOurItem ourItem)
        {
            var list = new List<FieldViewModel>();
            var initialData = initData.RurPayment;
            AddFieldRequired(
                initialData.ReceiverSubType,
                list,
                (FieldViewModel field) =>
                    {
                        field.Visible = false;
                        // The receiver subtype is sent as OurCard, although SubType reports Card and Crowdgifting.
                        field.Value = RurPaymentReceiverSubType.OurCard.ToServerString();
                    }
            );
            // This hidden flag carries the string produced by true.ToLowerString().
            list.Add(new FieldString {Name = "isFundPayment", Value = true.ToLowerString()});
            AddField(initialData.CardFields.FundResponseId, list);
			AddFieldRequired<FieldMoney>(
                initialData.BuyAmount,
                list,
                (FieldMoney field) =>
                {
                    // The amount is fixed to the sum the request asked for.
                    field.Value = InnerParam.RequiredSum;
                });
            return list;
        }

        protected override List<FieldViewModel> RepeatDocumentToList(Document document)
        {
            var list = base.RepeatDocumentToList(document);
            // The flags are set on the document after the base has built the list.
            document.RepeateNotAvailable = true;
            document.TemplateNotAvailable = true;
            document.AutopayableNotAvailable = true;
            return list;
        }
	}
}
