/*
 * Drives a payment to an organization through init and next requests to EribRequestManager and
 * turns the server's initial data, document and receipt into lists of field view models.
 * InternalInit and PaymentNextRequest choose the request the same way: barcode first, then custom
 * service type, then the selected service payment's ids. NextPrepare stores the previous form's
 * autocompletion fields and save checkbox, and NextCallBack and GetAnalyticParameters read them
 * later. The GetSubStep overloads send the flow to a specialized step when a description or field
 * title contains a known keyword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Core.Extensions;
using Jaltario.ServicePayment;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.Models;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
	public class RurPayJurStep : PayStep<RurPayJurParams>
	{
		private const string FieldRecIdentifierName = "field(RecIdentifier)"; //Символьный номер
		private readonly IAppConfigurations _appConfigurations;
		/// <summary>
		/// Filled by NextPrepare from the submitted fields; NextCallBack saves their values after a
		/// successful response.
		/// </summary>
		private List<FieldDocumentWithAutocompletion> _storableFields;
		/// <summary>
		/// Null when the submitted form had no save checkbox; GetAnalyticParameters reports its
		/// state only when it is set.
		/// </summary>
		private FieldCheckboxForAutocompletion _checkboxForAutocompletion;

		/// <summary>
		/// InitialDataToList adds this after all data fields; each read creates a new button
		/// instance.
		/// </summary>
		protected virtual FieldViewModel InitialButton
		{
			get { return new FieldButton(FieldButtonType.InitialData); }
		}

		protected override FieldButton NextButton
		{
			get { return new FieldButton(FieldButtonType.NextStepPayment); }
		}

		/// <summary>
		/// One shared instance, placed first in both the initial and the document lists whenever a
		/// barcode is present.
		/// </summary>
		private readonly FieldCustomString _checkRequisitesMessageField =
			new FieldCustomString(LocalizeStrings.Get("Пожалуйста, проверьте соответствие реквизитов на экране с бумажной квитанцией"));

		public RurPayJurStep()
		{
			// Resolved from the Caliburn.Micro IoC container; only TryCreateAutocompletionField
			// reads it.
			_appConfigurations = Caliburn.Micro.IoC.Get<IAppConfigurations>();
		}

		protected override void InitializeHeader()
		{
			base.InitializeHeader();

			// Only service-type entries mark the header as recommended; AddFieldsBefor adds an
			// element field for the other types instead.
			if (InnerParam.ServicePayment?.Type == ServicesPaymentType.Service)
			{
				Header.State = PaymentHeaderState.NormalRecommended;
				Header.RecommendedProvider = InnerParam.ServicePayment;
			}
		}

		/// <summary>
		/// Checks run in priority order, so a barcode wins even if a custom service type is also
		/// set; with neither and no payment data the result is null.
		/// </summary>
		protected override async Task<PaymentResponse> InternalInit()
		{
			if (!string.IsNullOrEmpty(InnerParam.Barcode))
			{
				var resultBarCode = await EribRequestManager.ServicesPaymentsBarcodeInit(InnerParam.Barcode);
				return resultBarCode;
			}

			if (InnerParam.CustomServiceType != CustomServiceType.None)
			{
				var resultCustomService = await EribRequestManager.CustomServicePaymentInit(InnerParam.CustomServiceType);
				return resultCustomService;
			}

			var itemData = InnerParam.ServicePayment?.GetPaymentData();
			if (itemData == null)
			{
				return null;
			}

			var result = await EribRequestManager.ServicesPaymentsInit(itemData.BillingId, itemData.ServiceId, itemData.ProviderId, InnerParam.IsFromBanner);
			return result;
		}

		protected override async Task<bool> NextPrepare(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields)
		{
		    // Keeps the chosen tab so a rebuilt form can restore it.
		    FieldPhoneAndAccount tabs = previousFields.FirstOrDefault(f => f is FieldPhoneAndAccount) as FieldPhoneAndAccount;
            if (tabs != null) { InnerParam.SelectedTab = tabs.SelectedTab; }

			_storableFields = previousFields.OfType<FieldDocumentWithAutocompletion>().ToList();
			_checkboxForAutocompletion = previousFields.OfType<FieldCheckboxForAutocompletion>().FirstOrDefault();
			// Copying the checkbox state into the parameters lets AddFieldsAfter restore the
			// user's choice when the initial fields are built again.
			InnerParam.IsSaveHintedFields = _checkboxForAutocompletion?.IsChecked ?? false;

			return true;
		}

		protected override Task<PaymentResponse> InternalNext(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, Dictionary<string, string> dict)
		{
			// InitialData in the previous response means the first form was just submitted, so
			// this step sends its own next request; later stages use the base flow.
			if (previousResponse.InitialData != null)
			{
				return PaymentNextRequest(dict);
			}

			return base.InternalNext(previousResponse, previousFields, dict);
		}

		private Task<PaymentResponse> PaymentNextRequest(Dictionary<string, string> dict)
		{
			// An empty PaymentElementData lets the ids be read without null checks when no service
			// payment is selected.
			var items = InnerParam.ServicePayment?.GetPaymentData() ?? new PaymentElementData();
			if (!string.IsNullOrEmpty(InnerParam.Barcode))
			{
				return EribRequestManager.ServicesPaymentsNextBarCode(InnerParam.Barcode, dict);
			}

			if (InnerParam.CustomServiceType != CustomServiceType.None)
			{
				return EribRequestManager.CustomServicePaymentNext(InnerParam.CustomServiceType, dict);
			}

			// A flow that started as RurLongOffer uses the long-offer variant with the same ids
			// and field values.
			return Params.StartPaymentType == PaymentFormType.RurLongOffer
				? EribRequestManager.ServicesPaymentsNextMakeLongOffer(items.BillingId, items.ServiceId, items.ProviderId, dict)
				: EribRequestManager.ServicesPaymentsNext(items.BillingId, items.ServiceId, items.ProviderId, dict);
		}

		protected override async Task<List<FieldViewModel>> NextCallBack(PaymentResponse obj)
		{
			if (_storableFields.IsEmpty())
			{
				return await base.NextCallBack(obj);
			}

			// Values are saved only when the status code is 0, or code 1 with every message
			// unbound to a field (ElementId null), and the save box is checked. For example, code
			// 1 with one message bound to a field saves nothing.
			if ((obj.Status.Code == 0
                        || (obj.Status.Code == 1
				        && obj.Status.AllMessages.All(x => x.ElementId == null)))
                                && _checkboxForAutocompletion.IsChecked)
			{
				foreach (var storableField in _storableFields)
				{
					// Saves run one after another and finish before the base callback builds the
					// next fields.
					await storableField.SaveNewItem();
				}
			}

			return await base.NextCallBack(obj);
		}

		protected virtual void AddFieldsBefor(ref List<FieldViewModel> list, RurPayJurParams rurPayJur)
		{
			// Service-type entries show in the header (see InitializeHeader), so no element field
			// is added for them.
			if (rurPayJur.ServicePayment == null || rurPayJur.ServicePayment.Type == ServicesPaymentType.Service)
			{
				return;
			}

			list.Add(new FieldServicePaymentElement(rurPayJur.ServicePayment));
		}

		protected virtual void AddFieldIdentifier(List<FieldViewModel> list, Field item, RurPayJurParams param)
		{
			AddField(item, list, (field) =>
			{
                // Pre-fills the identifier field with the prepared phone value from the
                // parameters.
                field.SetPreSelectedValue(param.PreparePhone);
            });
		}

		protected virtual void AddFieldOther(List<FieldViewModel> list, Field item, PayParameters param)
		{
			// A sum field becomes a ruble money field, pre-filled with PrepareAmount, with a fixed
			// title and no description.
			if (item.IsSum)
			{
				AddField<FieldMoney>(item, list, (field) =>
				{
					field.SetCurrency(CurrenciesDictionary.RUB);
					field.SetPreSelectedValue(param.FieldPrepareParameters?.PrepareAmount);
					field.Title = LocalizeStrings.Get("Сумма платежа");
					field.Description = string.Empty;
				});
				return;
			}

			FieldDocumentWithAutocompletion fieldWithAutocompletion;
			// Other fields get autocompletion only when the configuration matches them; otherwise
			// a plain field is created.
			if (TryCreateAutocompletionField(item, out fieldWithAutocompletion))
			{
				AddField<FieldDocumentWithAutocompletion>(fieldWithAutocompletion, list, null);
			}
			else
			{
				AddField(item, list, null);
			}
		}

		protected virtual void AddFieldsAfter(List<FieldViewModel> list, RurPayJurSbInitialData initialData, RurPayJurParams rurPayJur)
		{
			// The save checkbox appears only if at least one autocompletion field was added.
			if (list.OfType<FieldDocumentWithAutocompletion>().IsEmpty() == false)
			{
				list.Add(new FieldCheckboxForAutocompletion{IsChecked = rurPayJur.IsSaveHintedFields});
			}
		}

		protected sealed override List<FieldViewModel> InitialDataToList(InitialData initData)
		{
			// Builds the list in a fixed order: hook fields, QR button, barcode notice, source
			// account, server fields, after-hook fields, initial button and the hidden operation
			// id. It is sealed, so subclasses change the form only through the virtual hooks. It
			// returns null when the RurPayJurSB part is missing.
			var initialData = initData.RurPayJurSB;
			if (initialData == null)
			{
				return null;
			}

			var list = new List<FieldViewModel>();
			AddFieldsBefor(ref list, InnerParam);
			if (InnerParam.ServicePayment?.GetPaymentData()?.IsBarSupported == true)
			{
				list.Add(new FieldQrButton());
			}

			if (!string.IsNullOrEmpty(InnerParam.Barcode))
			{
				list.Add(_checkRequisitesMessageField);
			}

			AddFieldRequired<FieldResource>(initialData.AvailableFromResources, list, (field) =>
			{
				field.Name = "fromResource";
				field.SetPreSelectedValue(Params.FieldPrepareParameters?.PreSelectedFromResource);
				field.Title = LocalizeStrings.Get("Счет списания");
			});

			foreach (var item in initialData.Fields)
			{
				// Exact match on the name; a later Contains check would miss it otherwise.
				if (item.Name.Equals(FieldRecIdentifierName))
				{
					AddFieldIdentifier(list, item, InnerParam);
					continue;
				}

				// A case-sensitive match: any name containing "Agreement" is hidden, set to "true"
				// and marked changed.
				if (item.Name.Contains("Agreement"))
				{
					AddField(item, list, (field) =>
					{
						field.Changed = true;
						field.Value = true.ToLowerString();
						field.Visible = false;
					});
					continue;
				}

				AddFieldOther(list, item, Params);
			}
			AddFieldsAfter(list, initialData, InnerParam);

			list.Add(InitialButton);

			// Sends the server's operation id back with the form as a non-visible payment data
			// field.
			list.Add(new FieldPaymentData("operationUID", initialData.OperationUid));

			return list;
		}

		#region Реквизиты

		/// <summary>
		/// Returns null when the document, receiver or payment details are missing, and also when
		/// bank details exist without a bank; fields added before such a return are dropped with
		/// the list. Missing bank details alone are allowed.
		/// </summary>
		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			var rurPayJurDocument = document.RurPayJurSbDocument;
			if (rurPayJurDocument == null)
			{
				return null;
			}
			
			var list = new List<FieldViewModel>();
			if (!string.IsNullOrEmpty(InnerParam.Barcode))
			{
				list.Add(_checkRequisitesMessageField);
			}

			AddFieldRequired(rurPayJurDocument.FromResource, list, (field) => { field.Title = LocalizeStrings.Get("Счет списания"); });

			if (rurPayJurDocument.Receiver == null)
			{
				return null;
			}

			AddField(rurPayJurDocument.Receiver.Description, list, null);
			AddField(rurPayJurDocument.Receiver.Name, list, null);
			AddField(rurPayJurDocument.Receiver.ServiceName, list, null);

			if (rurPayJurDocument.Receiver.BankDetails != null)
			{
				AddFieldRequired(rurPayJurDocument.Receiver.BankDetails.Inn, list, null);
				AddFieldRequired(rurPayJurDocument.Receiver.BankDetails.Account, list, null);

				if (rurPayJurDocument.Receiver.BankDetails.Bank != null)
				{
					AddFieldRequired(rurPayJurDocument.Receiver.BankDetails.Bank.Name, list, null);
					AddFieldRequired(rurPayJurDocument.Receiver.BankDetails.Bank.Bic, list, null);
					AddField(rurPayJurDocument.Receiver.BankDetails.Bank.CorAccount, list, null);
				}
				else
				{
					return null;
				}
			}

			if (rurPayJurDocument.PaymentDetails == null)
			{
				return null;
			}

			if (rurPayJurDocument.PaymentDetails.ExternalFields != null)
			{
				foreach (var item in rurPayJurDocument.PaymentDetails.ExternalFields)
				{
					// A field named "amount" in any case is forced to a ruble money field; others
					// get rubles only if they were created as money fields.
					if (item.Name.ToLower() == "amount")
					{
						AddField<FieldMoney>(item, list, (field) => field.SetCurrency(CurrenciesDictionary.RUB));
					}
					else
					{
						AddField(item, list, (field) => (field as FieldMoney)?.SetCurrency(CurrenciesDictionary.RUB));
					}
				}
			}

			// Hidden, but still in the list.
			AddField<FieldMoney>(rurPayJurDocument.Course, list, (field) => { field.Visible = false; }); //Не используется
			AddComissionField(rurPayJurDocument, list);

			return list;
		}

		/// <summary>
		/// Virtual, so subclasses can change or drop the commission line; it wraps the commission
		/// through FieldMoney.Create.
		/// </summary>
		protected virtual void AddComissionField(RurPayJurSbDocument rurPayJurDocument, List<FieldViewModel> list)
		{
			AddField<FieldMoney>(FieldMoney.Create(rurPayJurDocument.PaymentDetails.Commission), list, null);
		}

		#endregion

		#region Квитанция

		public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
		{
			// Returns false when the check has no RurPayJurSbCheck part; otherwise fields go in a
			// fixed order and the result is true.
			var rurPayJurDocument = documentCheck.RurPayJurSbCheck;
			if (rurPayJurDocument == null)
			{
				return false;
			}

			AddBillField(rurPayJurDocument.FromResource, list, null);
			AddBillField(rurPayJurDocument.Amount, list, null);

			AddBillField(rurPayJurDocument.Comission, list, null);
			AddBillField(rurPayJurDocument.AuthCode, list, null);

			if (rurPayJurDocument.KeyFields != null)
			{
				foreach (var item in rurPayJurDocument.KeyFields)
				{
					AddBillField(item, list, delegate (FieldBill field)
					{
						// The title is lower-cased before the search for the localized "сумма"
						// word; matching fields get ruble formatting for their numeric value.
						if (!string.IsNullOrEmpty(field.Title) && field.Title.ToLower().Contains(LocalizeStrings.Get("сумма")))
						{
							field.PrepareNumValue(CurrenciesDictionary.RUB.ToString(1));
						}
					});
				}
			}

			if (rurPayJurDocument.ReceiverFields != null)
			{
				foreach (var item in rurPayJurDocument.ReceiverFields)
				{
					AddBillField(item, list, (field) =>
					{
						if (!string.IsNullOrEmpty(field.Title) && field.Title.ToLower().Contains(LocalizeStrings.Get("сумма")))
						{
							field.PrepareNumValue(CurrenciesDictionary.RUB.ToString(1));
						}
					});
				}
			}

			AddBillField(rurPayJurDocument.Period, list, null);
			AddBillField(rurPayJurDocument.ReceiverName, list, null);
			AddBillField(rurPayJurDocument.ReceiverBic, list, null);
			AddBillField(rurPayJurDocument.ReceiverInn, list, null);
			AddBillField(rurPayJurDocument.ReceiverAccount, list, null);
			AddBillField(rurPayJurDocument.ReceiverCorAccount, list, null);
			AddBillField(rurPayJurDocument.ReceiverBankName, list, null);

			return true;
		}

		#endregion
		
		/// <summary>
		/// None here; a subclass returning its own form type stops both GetSubStep overloads from
		/// redirecting away from it.
		/// </summary>
		protected virtual PaymentFormType SubType => PaymentFormType.None;

		/// <summary>
		/// Matches the lower-cased service description against "itunes", then "yandex" or
		/// "яндекс.деньги", then "билайн". The first hit sets param.PaymentType and returns that
		/// step, so a description holding both "itunes" and "yandex" goes to iTunes.
		/// </summary>
		protected override PayStep GetSubStep(PayParameters param)
		{
			if (param.PaymentType == SubType)
			{
				return this;
			}

			if (InnerParam.ServicePayment == null)
			{
				return this;
			}

			if (InnerParam.ServicePayment.Description.ToLower().Contains("itunes"))
			{
				param.PaymentType = PaymentFormType.RurItunesJur;
				return GetStep(PaymentFormType.RurItunesJur, param);
			}

			if (InnerParam.ServicePayment.Description.ToLower().Contains("yandex") || InnerParam.ServicePayment.Description.ToLower().Contains("яндекс.деньги"))
			{
				param.PaymentType = PaymentFormType.RurYandexJur;
				return GetStep(PaymentFormType.RurYandexJur, param);
			}

			if (InnerParam.ServicePayment.Description.ToLower().Contains("билайн"))
			{
				param.PaymentType = PaymentFormType.RurBeelineJur;
				return GetStep(PaymentFormType.RurBeelineJur, param);
			}

			// RurSampleOrg keeps its type and gets its step directly, with no keyword match.
			if (param.PaymentType == PaymentFormType.RurSampleOrg)
			{
				return GetStep(PaymentFormType.RurSampleOrg, param);
			}

			return base.GetSubStep(param);
		}


		/// <summary>
		/// Gathers the initial field titles, the receiver name and the external field titles,
		/// skipping nulls, and then tests them with the same keywords in the same order as the
		/// other overload.
		/// </summary>
		protected sealed override PayStep GetSubStep(PaymentResponse resultResponse, PayParameters param)
		{
			if (param.PaymentType == SubType)
			{
				return this;
			}

			var fields = new List<string>();
			if (resultResponse?.InitialData?.RurPayJurSB?.Fields != null)
			{
				fields.AddRange(resultResponse.InitialData.RurPayJurSB.Fields.Where(f => f?.Title != null).Select(f => f.Title));
			}

			if (resultResponse != null)
			{
				if (resultResponse.Document?.RurPayJurSbDocument?.Receiver?.Name?.Name != null)
				{
					fields.Add(resultResponse.Document.RurPayJurSbDocument.Receiver.Name.Name);
				}
			}

			if (resultResponse?.Document?.RurPayJurSbDocument?.PaymentDetails?.ExternalFields != null)
			{
				fields.AddRange(resultResponse.Document.RurPayJurSbDocument.PaymentDetails.ExternalFields.Where(f => f?.Title != null).Select(f => f.Title));
			}

			if (fields.Any(f => f.ToLower().Contains("itunes")))
			{
				param.PaymentType = PaymentFormType.RurItunesJur;
				return GetStep(PaymentFormType.RurItunesJur, param);
			}
			if (fields.Any(f => f.ToLower().Contains("yandex") || f.ToLower().Contains("яндекс.деньги")))
			{
				param.PaymentType = PaymentFormType.RurYandexJur;
				return GetStep(PaymentFormType.RurYandexJur, param);
			}
			if (fields.Any(f => f.ToLower().Contains("билайн")))
			{
				param.PaymentType = PaymentFormType.RurBeelineJur;
				return GetStep(PaymentFormType.RurBeelineJur, param);
			}

			return base.GetSubStep(resultResponse, param);
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so these keys must not already be in the base
		/// result.
		/// </summary>
		public override Dictionary<string, string> GetAnalyticParameters()
		{
			var result = base.GetAnalyticParameters();
			if (InnerParam.ServicePayment == null)
			{
				return result;
			}

            if (!string.IsNullOrEmpty(InnerParam.ServicePayment.Name))
            {
                result.Add("ServiceName", InnerParam.ServicePayment.Name);
            }

			var item = InnerParam.ServicePayment.GetPaymentData();
			if (item != null)
			{
				// The keys come from nameof, so they read "BillingId" and "ServiceId".
				result.Add(nameof(item.BillingId), item.BillingId);
				result.Add(nameof(item.ServiceId), item.ServiceId);
			}

			// Reports that the result fields held an autocompletion field, whether or not the save
			// box was used.
			if (ResultFields?.Any(x => x is FieldDocumentWithAutocompletion) ?? false)
			{
				result.Add("Have AutoFill", "true");
			}

			if (_checkboxForAutocompletion != null)
			{
				result.Add("Save AutoFill", _checkboxForAutocompletion.IsChecked.ToString());
			}

			return result;
		}

		//Попытки подобрать под условие выбранное поле из списка полей. Валидируются наименование и заголовок поля
		protected virtual bool TryCreateAutocompletionField(Field item, out FieldDocumentWithAutocompletion fieldWithAutocompletion)
		{
			fieldWithAutocompletion = null;
			// Trimmed, and null becomes empty, so the lookups below never see null.
			var fieldName = item.Name?.Trim() ?? "";
			var fieldTitle = item.Title?.Trim() ?? "";

			// Autocompletion is off when HintedFields is false or no hinted documents are
			// configured.
			if ((_appConfigurations.HintedFields == false)
				|| _appConfigurations.HintedFieldsDocuments.IsEmpty())
			{
				return false;
			}

			// A name in the filter list never gets autocompletion, even if a document entry
			// matches it.
			if (_appConfigurations.HintedFieldsFilterNames?.Contains(fieldName) ?? false)
			{
				return false;
			}

			// The first configured entry whose title or name matches decides which document
			// supplies the suggestions.
			var itemHintedFields = _appConfigurations.HintedFieldsDocuments.FirstOrDefault(x => x.Title == fieldTitle || x.Name == fieldName);
			if (itemHintedFields == null)
			{
				return false;
			}

			fieldWithAutocompletion = CreateFieldViewModel<FieldDocumentWithAutocompletion>(
				item, null);
			if (fieldWithAutocompletion == null)
			{
				return false;
			}
			
			var providerCode = InnerParam.ServicePayment?.GetPaymentData()?.ProviderId;
			// Loads suggestions for the matched document, scoped by provider id, with an empty
			// string when no provider is known.
			fieldWithAutocompletion.GetList(itemHintedFields.Document, providerCode ?? "");
			
			return true;
		}
	}
}
