/*
 * Builds and drives one step of a payment flow, choosing the concrete step class from the payment
 * form type and turning server replies into field lists for the screen. A static registry maps
 * each PaymentFormType name to a subclass in a private Caliburn SimpleContainer. Every GetStep
 * call creates a fresh instance, runs OnInitialize (params, then header, then app bar) and lets it
 * return a sub-step. When one step follows another, the new step keeps the previous ResultResponse
 * and ResultFields, and the public NextAsync, EditAsync and ConfirmAsync pass them to the abstract
 * overloads that subclasses implement. Subclasses store each server reply in ResultResponse, which
 * the header, app bar, template, bill and analytics helpers then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Contacts;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.DepositOpening;
using Jaltario.Payments.Models;
using Jaltario.Payments.Steps.RurPayJur;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.Erib.Responses;
using Jaltario.TemplatePayment;

namespace Jaltario.Payments.Steps
{
	/// <summary>
	/// Base for every registered step; subclasses supply InitAsync and the Next, Edit and Confirm
	/// overloads, and override the ToList and bill hooks to render their document kinds.
	/// </summary>
	public abstract class PayStep
	{
		/// <summary>
		/// Runs once, before the first use of any static member, so the registry is complete before
		/// GetStep is called. One step class may serve several form types: ExtDepositOperationStep
		/// alone is registered under fifteen keys.
		/// </summary>
		static PayStep()
		{
			AddStepType<InternalPaymentStep>(PaymentFormType.InternalPayment);
			AddStepType<BlockingCardStep>(PaymentFormType.RestOperationData);
			AddStepType<LoanPaymentStep>(PaymentFormType.LongOffer);
			AddStepType<AccountOpeningStep>(PaymentFormType.IMAOpenIMAccount);
			AddStepType<AccountChangeInterestDestinationStep>(PaymentFormType.IMAChangingAccountAccessProc);
			AddStepType<AccountClosingStep>(PaymentFormType.IMACloseIMAccount);
			AddStepType<ImaOpenStep>(PaymentFormType.IMAOpenIMAccountClaim);
			AddStepType<ImaPaymentStep>(PaymentFormType.IMAPayment);

			AddStepType<CreateAutoPaymentFromDocument>(PaymentFormType.AutopaymentByDocument);
			AddStepType<CreateAutoPaymentStep>(PaymentFormType.BillPaymentServiceNewAutopayment);
			AddStepType<EditAutoPaymentStep>(PaymentFormType.BillPaymentServiceUpdateAutopayment);
			AddStepType<RefuseAutoPaymentStep>(PaymentFormType.BillPaymentService);

			AddStepType<CreateAutoSubscriptionStep>(PaymentFormType.AutoPaySubscriptionCreate);
			AddStepType<EditAutoSubscriptionStep>(PaymentFormType.AutoPaySubscriptionEdit);
			AddStepType<EditStateAutoSubscriptionStep>(PaymentFormType.AutoPaySubscriptionStateChange);
			AddStepType<EditStateAutoSubscriptionStep>(PaymentFormType.AutoPaySubscription1DayStateChange);
			AddStepType<EditStateAutoSubscriptionStep>(PaymentFormType.AutoPaySubscription2DayStateChange);

			AddStepType<CreateAutoTransferStep>(PaymentFormType.AutoTransferCreate);
			AddStepType<EditAutoTransferStep>(PaymentFormType.AutoTransferEditSum);
			AddStepType<EditAutoTransferStep>(PaymentFormType.AutoTransferEdit);
			AddStepType<EditAutoTransferStep>(PaymentFormType.AutoTransferEditDate);
			AddStepType<EditAutoTransferStep>(PaymentFormType.AutoTransferEditStatus);

			AddStepType<RurPayJurStep>(PaymentFormType.BillPaymentServicePayment);
			AddStepType<RurPayJurItunesStep>(PaymentFormType.BillPaymentServiceItunes);
			AddStepType<RurPayJurYandexStep>(PaymentFormType.BillPaymentServiceYandex);
			AddStepType<RurPayJurBeelineStep>(PaymentFormType.BillPaymentServiceBeeline);
			AddStepType<RurPayJurTelecomStep>(PaymentFormType.BillPaymentServiceTelecom);
			AddStepType<JurPaymentStep>(PaymentFormType.JurPayment);

			AddStepType<RurPaymentStep>(PaymentFormType.P2PTransferPay);
			AddStepType<RurPaymentStep>(PaymentFormType.P2PTransferPhoneOrCard);
			AddStepType<RurPaymentOurCardStep>(PaymentFormType.P2PTransferOurCards);
			AddStepType<RurPaymentCrowdgiftingStep>(PaymentFormType.P2PTransferCrowdgifting);
			AddStepType<RurPaymentExternalCardStep>(PaymentFormType.P2PTransferExternalCards);
			AddStepType<RurPaymentAccountStep>(PaymentFormType.P2PTransferAccount);

			//Новые
			AddStepType<LoanCardOfferStep>(PaymentFormType.LoanCardOffer);
			AddStepType<RepeatPaymentStep>(PaymentFormType.LoadDocumentToRepeatPayment);
			AddStepType<TemplatePaymentStep>(PaymentFormType.LoadDocumentByTemplate);

			AddStepType<EditStep>(PaymentFormType.AutopaymentEdit);
			AddStepType<ExternalPaymentStep>(PaymentFormType.ExternalPayment);
			AddStepType<TakingCashStep>(PaymentFormType.TransferToVaultToOfferToPayTheVault);
			AddStepType<InternalPaymentBackStep>(PaymentFormType.IMAPaymentBack);
			AddStepType<ArrestMeansStep>(PaymentFormType.C2AProhibition);
			AddStepType<TakingMeansStep>(PaymentFormType.TransferToTheBanksafeForOfferToCollectFromTheDepository);
			AddStepType<PercentIncreaseStep>(PaymentFormType.UpTheRate);
			AddStepType<OtherPaymentStep>(PaymentFormType.RepeatTaxPayment);

			//ExtCard
			AddStepType<ExtCardCashInStep>(PaymentFormType.ExtCardCashIn);
			AddStepType<ExtCardCashOutStep>(PaymentFormType.ExtCardCashOut);
			AddStepType<ExtCardLoanPaymentStep>(PaymentFormType.ExtCardLoanPayment);
			AddStepType<ExtCardOtherInStep>(PaymentFormType.ExtCardOtherIn);
			AddStepType<ExtCardOtherOutStep>(PaymentFormType.ExtCardOtherOut);
			AddStepType<ExtCardOwnTransferStep>(PaymentFormType.ExtCardOwnTransfer);
			AddStepType<ExtCardPaymentStep>(PaymentFormType.ExtCardPayment);
			AddStepType<ExtCardPaymentRefundStep>(PaymentFormType.ExtCardPaymentRefund);
			AddStepType<ExtCardTransferInStep>(PaymentFormType.ExtCardTransferIn);
			AddStepType<ExtCardTransferOutStep>(PaymentFormType.ExtCardTransferOut);

			//ExtDeposit
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositClosingApplication);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositCurrencyOperation);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositDepositorChange);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositDepositorChangejur);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.LoadDocumentToExtDepozitDepositorChange);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositMTransfersApplication);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositPartialClosingApplication);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositPaymentApplication);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositPercentsTransferApplication);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositProlongation);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositReplenishment);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositRevocationOfTheOffer);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositSetAutomaticPrologationApplication);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositTransferApplication);
			AddStepType<ExtDepositOperationStep>(PaymentFormType.ExtDepositUnsetAutomaticPrologationApplication);
			AddStepType<MoneyBoxPaymentIncomeStep>(PaymentFormType.MTransferFromCardToIMAccount);
			
			//External service Payment
			AddStepType<SalaryPayStep>(PaymentFormType.PaymentOfSalaryServices);
		}

		/// <summary>
		/// Static and separate from the application IoC used in the constructor. It holds only the
		/// step registrations made by the static constructor.
		/// </summary>
		private static readonly SimpleContainer _container = new SimpleContainer();

		/// <summary>
		/// The key is the enum member's name, so lookups must use the same ToString form.
		/// PerRequest means each GetInstance builds a new T, and no step instance is ever shared
		/// between flows.
		/// </summary>
		private static void AddStepType<T>(PaymentFormType key) where T : PayStep
		{
			var keyName = key.ToString();
			_container.PerRequest<PayStep, T>(keyName);
		}

		/// <summary>
		/// Order matters: OnInitialize must run before GetSubStep, because sub-step choice may read
		/// Params. The null-conditional calls pass a null from the container through as a null
		/// result. A step made here has no previous response or fields, so its parameterless
		/// NextAsync passes nulls.
		/// </summary>
		public static PayStep GetStep(PaymentFormType type, PayParameters param)
		{
			var step = _container.GetInstance<PayStep>(type.ToString());
			step?.OnInitialize(param);
			return step?.GetSubStep(param);
		}

		/// <summary>
		/// The class is chosen by the payment type of the previous step's reply, not by a form
		/// type, so the server decides which step comes next. lastStep must already have a
		/// ResultResponse.
		/// </summary>
		public static PayStep GetStep(PayStep lastStep, PayParameters param)
		{
			var step = _container.GetInstance<PayStep>(lastStep.ResultResponse.PaymentType.ToString());
			step?.OnInitialize(param);
			step = step?.GetSubStep(lastStep.ResultResponse, param);

			if (step == null)
				return null;

			// Set on the returned object, which may be a sub-step rather than the container
			// instance, so that the parameterless NextAsync, EditAsync and ConfirmAsync see the
			// previous data.
			step._previousResponse = lastStep.ResultResponse;
			step._previousFields = lastStep.ResultFields;
			return step;
		}

		/// <summary>
		/// Used by ResponseToList and RepeatResponseToList to get a converter for a reply's payment
		/// type. Unlike the chaining overload, it does not copy any previous response or fields.
		/// </summary>
		protected static PayStep GetStep(PaymentResponse response, PayParameters param)
		{
			var step = _container.GetInstance<PayStep>(response.PaymentType.ToString());
			step?.OnInitialize(param);
			return step?.GetSubStep(response, param);
		}

		/// <summary>
		/// Default keeps this step; subclasses override to hand back a more specific step.
		/// </summary>
		protected virtual PayStep GetSubStep(PayParameters payParameters)
		{
			return this;
		}

		/// <summary>
		/// Default ignores the reply and uses the parameter-only choice.
		/// </summary>
		protected virtual PayStep GetSubStep(PaymentResponse resultResponse, PayParameters param)
		{
			return GetSubStep(param);
		}


		/// <summary>
		/// Filled only by GetStep(lastStep, param); stays null for a step started from a form type.
		/// </summary>
		private PaymentResponse _previousResponse;
		private IEnumerable<FieldViewModel> _previousFields;

		public PayParameters Params { get; protected set; }

		/// <summary>
		/// Valid only after InitializeParams has set Params.
		/// </summary>
		protected FieldsPrepareParameters BaseFieldsParams => Params.FieldPrepareParameters;

		public PaymentHeaderViewModel Header { get; protected set; }
		public PaymentAppBarViewModel AppBar { get; protected set; }

		/// <summary>
		/// Set by subclasses after each request. Template, bill and analytics calls read it, and
		/// the next chained step receives it.
		/// </summary>
		public PaymentResponse ResultResponse { get; protected set; }
		/// <summary>
		/// GetBillAsync also overwrites this with the bill list, so a step chained after a bill
		/// fetch receives the bill rows as its previous fields.
		/// </summary>
		public List<FieldViewModel> ResultFields { get; protected set; }

		/// <summary>
		/// Every dependency is resolved from the global IoC at construction, so it must be
		/// configured before the first step is built.
		/// </summary>
		protected PayStep()
		{
			EribRequestManager = IoC.Get<IEribRequestManager>();
			ProductsManager = IoC.Get<IProductsManager>();
			StatusMessageService = IoC.Get<IStatusMessageService>();
			MessageDialogService = IoC.Get<IMessageDialogService>();
			ProfileManager = IoC.Get<IProfileManager>();
			ContactsManager = IoC.Get<IContactsManager>();
			TemplateManager = IoC.Get<ITemplatesManager>();
			AppConfigurations = IoC.Get<IAppConfigurations>();
			AnalyticsManager = IoC.Get<IAnalyticsManager>();
		}

		protected IEribRequestManager EribRequestManager;
		protected IProductsManager ProductsManager;
		protected IStatusMessageService StatusMessageService;
		protected IMessageDialogService MessageDialogService;
		protected IProfileManager ProfileManager;
		protected IContactsManager ContactsManager;
		protected ITemplatesManager TemplateManager;
		protected IAppConfigurations AppConfigurations;
		protected IAnalyticsManager AnalyticsManager;

		/// <summary>
		/// InitializeParams runs first because InitializeHeader reads Params.Header.
		/// </summary>
		protected virtual void OnInitialize(PayParameters param)
		{
			if (param == null)
				throw new ArgumentNullException(nameof(param));

			InitializeParams(param);
			InitializeHeader();
			InitializeAppBar();
		}

		protected virtual void InitializeParams(PayParameters param)
		{
			Params = param;
		}

		protected virtual void InitializeHeader()
		{
			Header = new PaymentHeaderViewModel()
			{
				Title = Params.Header
			};
		}

		/// <summary>
		/// Returns true only in the processing branch: a document status at or above
		/// ExecuteStarted, below Executed and not WaitingForConfirmation. Executed or later,
		/// cancelled and waiting states update the header but return false.
		/// </summary>
		protected bool UpdateHeaderStatus(PaymentResponse response)
		{
			var isSuccess = false;
			// A failed reply or one without a document leaves the header untouched.
			if ((response.Status.Code != 0) || (response.Document == null))
			{
				return false;
			}
			var document = response.Document;

			// The int casts rely on PaymentState's numeric order. The first matching branch wins,
			// so a status between CancelledAfterInit and ExecuteStarted matches none of them and
			// leaves the header unchanged.
			if ((int)document.Status.Value >= (int)PaymentState.Executed)
			{
				Header.State = PaymentHeaderState.Confirmed;
				Header.StatusText = SuccessStatusText;
			}
			else if ((int)document.Status.Value <= (int)PaymentState.CancelledAfterInit)
			{
				Header.State = PaymentHeaderState.Failed;
				Header.StatusText = LocalizeStrings.Get(@"Операция отменена");
			}
			else if ((int)document.Status.Value >= (int)PaymentState.ExecuteStarted)
			{
				if (document.Status.Value == PaymentState.WaitingForConfirmation)
				{
					Header.State = PaymentHeaderState.WaitConfirm;
					Header.StatusText = LocalizeStrings.Get(@"Требуется подтверждение в контактном центре");
				}
				else
				{
					Header.State = PaymentHeaderState.Processing;
					Header.StatusText = LocalizeStrings.Get(@"Операция находится в обработке");
					isSuccess = true;
				}

			}

			return isSuccess;
		}

		/// <summary>
		/// Subclasses override this to change the confirmed-state text.
		/// </summary>
		protected virtual string SuccessStatusText => LocalizeStrings.Get("Операция проведена успешно");

		private void InitializeAppBar()
		{
			AppBar = new PaymentAppBarViewModel();
		}

		/// <summary>
		/// With a null response, response?.Status.Code is a null int?, which is not equal to 0, so
		/// the method returns before it dereferences the document.
		/// </summary>
		public async Task UpdateAppBar(PaymentResponse response)
		{
			if (response?.Status.Code != 0 || response.Document == null)
			{
				return;
			}
			var document = response.Document;
			// Only Finished or Confirmed enable the bar. Any other state disables it but leaves
			// the earlier button flags as they were.
			if (document.Status.Value == PaymentState.Finished ||
				document.Status.Value == PaymentState.Confirmed)
			{
				AppBar.IsEnabled = true;

				// May send a server request, through the cached GetDefaultTemplateName.
				AppBar.ShowCreateTemplateButton = await CanSaveTemplate(document);

				AppBar.ShowCheckButton = document.CheckAvailable;

				string autopaymentButtonText;
				AppBar.ShowAutopaymentButton = CanCreateAutopayment(response, out autopaymentButtonText);

				AppBar.AutopaymentButtonText = autopaymentButtonText;
			}
			else
			{
				AppBar.IsEnabled = false;
			}
		}

		/// <summary>
		/// The name request is awaited even when canCreateTemplate is already false. A flow started
		/// by loading a template never offers to save it as a new template.
		/// </summary>
		private async Task<bool> CanSaveTemplate(Document document)
		{
			// Определяю, можно ли создавать шаблон
			bool canCreateTemplate = document.Form.Value.CanCreateTemplate()
									 && !document.TemplateNotAvailable
									 && (Params.StartPaymentType != PaymentFormType.LoadDocumentByTemplate);

			// Получаю имя шаблона
			string defaultTemplateName = await GetDefaultTemplateName();

			// Если имя получено, то можно показывать кнопку создания шаблона, но только если это не открытие и редактирование шаблона
			return canCreateTemplate && !string.IsNullOrEmpty(defaultTemplateName);
		}

		/// <summary>
		/// The button text defaults to the transfer wording and is replaced only for bill payments.
		/// For InternalPayment, both the first available source value and the first available target
		/// value must contain "card", and the P2P setting must be on.
		/// </summary>
		private bool CanCreateAutopayment(PaymentResponse response, out string autopaymentButtonText)
		{
			var document = response.Document;
			autopaymentButtonText = LocalizeStrings.Get("создать автоперевод");
			// Both the reply's flag and the document's flag must allow auto-payments; otherwise
			// the result is false and the button keeps the default text.
			if (response.Autopayable && !document.AutopayableNotAvailable)
			{
				switch (document.Form.Value)
				{
					case PaymentFormType.InternalPayment:
						{
							// Any missing link in the chain gives null, and the == true test below
							// treats null as false. Contains is a case-sensitive ordinal check on
							// the first available value only.
							var isFromCard = document.InternalPaymentDocument?.FromResource?.MultiTypeValue?.AvailableValues?.FirstOrDefault()?.Value?.Contains("card");
							var isToCard = document.InternalPaymentDocument?.ToResource?.MultiTypeValue?.AvailableValues?.FirstOrDefault()?.Value?.Contains("card");
							return isFromCard == true && isToCard == true && AppConfigurations.P2PAutoTransfer;
						}
					// Any RurPayment document qualifies, as long as the P2P setting is on.
					case PaymentFormType.RurPayment:
						return AppConfigurations.P2PAutoTransfer;
					case PaymentFormType.BillPaymentServicePayment:
						autopaymentButtonText = LocalizeStrings.Get("создать автоплатёж");
						return true;
				}
			}
			// Form types not listed above never offer an auto-payment.
			return false;
		}
		/// <summary>
		/// Caches by non-null value. Code 0 caches the prefix plus the server name. Code 1 caches
		/// an empty string, so later calls return empty without a request. Any other code returns
		/// the bare prefix without caching, so the next call asks again, and CanSaveTemplate treats
		/// that bare prefix as a usable name.
		/// </summary>
		public async Task<string> GetDefaultTemplateName()
		{
			if (_defaultTemplateName != null)
				return _defaultTemplateName;

			var name = LocalizeStrings.Get("Шаблон: ");

			// The id is null when no document has been received yet; it is sent as is.
			var response = await EribRequestManager.EribTemplateGetName(ResultResponse?.Document?.Id);
			if (response.Status.Code == 0)
			{
				name += response.TemplateName;
				_defaultTemplateName = name;
			}
			else if (response.Status.Code == 1)
			{
				name = string.Empty;
				_defaultTemplateName = string.Empty;
			}

			return name;
		}

		/// <summary>
		/// Needs ResultResponse.Document to be set. Every outcome is reported through
		/// StatusMessageService, and the boolean only tells the caller whether creation succeeded.
		/// </summary>
		public async Task<bool> CreateTemplate(string templateName)
		{
			// Создаем шаблон
			var response = await EribRequestManager.EribTemplateCreate(ResultResponse.Document.Id, templateName);
			if (response.Status.Code == 0)
			{
				StatusMessageService.SetDataToShow(LocalizeStrings.Get("Шаблон создан и доступен в профиле."));
				return true;
			}

			// Server messages are shown when any are present; otherwise a generic failure text is
			// shown.
			if (response.Status.AllMessages.IsEmpty())
			{
				StatusMessageService.SetDataToShow(LocalizeStrings.Get("Не удалось создать шаблон"));
			}
			else
			{
				StatusMessageService.SetDataToShow(response.Status);
			}

			return false;
		}


		public virtual bool IsSuccess { get; protected set; }

		#region public void 

		/// <summary>
		/// Passes the data stored by chaining, which is null for a step made from a form type.
		/// </summary>
		public Task NextAsync(CancellationToken token)
		{
			return NextAsync(_previousResponse, _previousFields, token);
		}

		public Task EditAsync(CancellationToken token)
		{
			return EditAsync(_previousResponse, _previousFields, token);
		}

		public Task ConfirmAsync(CancellationToken token)
		{
			return ConfirmAsync(_previousResponse, token);
		}


		#endregion

		#region ViewModels

		public abstract Task InitAsync();

		protected abstract Task NextAsync(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, CancellationToken token);
		protected abstract Task EditAsync(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, CancellationToken token);
		protected abstract Task ConfirmAsync(PaymentResponse previousResponse, CancellationToken token);

		/// <summary>
		/// Null means the name has not been fetched yet; empty means the server answered with code
		/// 1.
		/// </summary>
		private string _defaultTemplateName = null;

		#endregion

		#region Aggreements

		/// <summary>
		/// Returns the field without awaiting anything; it stays null until a subclass fills
		/// Aggreements.
		/// </summary>
		public virtual async Task<List<TermsResponse>> GetAggreements()
		{
			return Aggreements;
		}

		protected List<TermsResponse> Aggreements;

		#endregion

		#region Bill

		/// <summary>
		/// Trace with no document: the id is null, GetDocumentCheck returns null, ResultBillToList
		/// returns null, and ResultFields becomes null.
		/// </summary>
		public async Task<List<FieldViewModel>> GetBillAsync()
		{
			var response = await GetDocumentCheck(ResultResponse?.Document?.Id);
			ResultFields = BillCallBack(response);
			return ResultFields;
		}

		private async Task<DocumentCheck> GetDocumentCheck(string operationId)
		{
			if (string.IsNullOrEmpty(operationId))
			{
				return null;
			}
			var responce = await InternalCheck(operationId);
			// The reply status is shown whether or not the check succeeded.
			StatusMessageService.SetDataToShow(responce.Status);
			return responce.Check;

		}

		/// <summary>
		/// Virtual so a subclass can fetch the check through a different request.
		/// </summary>
		protected virtual async Task<PaymentCheckResponse> InternalCheck(string paymentId)
		{
			return await EribRequestManager.PaymentCheck(paymentId);
		}

		protected List<FieldViewModel> BillCallBack(DocumentCheck responce)
		{
			return ResultBillToList(responce);
		}

		#endregion

		#region To ListViewModel

		/// <summary>
		/// Conversion is done by the step registered for the reply's payment type, built with the
		/// given param. InitialData takes priority over Document. A ConvertToListException from a
		/// required field makes the whole result null; other exceptions propagate to the caller.
		/// </summary>
		protected List<FieldViewModel> ResponseToList(PaymentResponse response, PayParameters param)
		{
			try
			{
				if (response == null)
				{
					return null;
				}
				var step = GetStep(response, param);
				if (step == null)
				{
					return null;
				}
				if (response.InitialData != null)
				{
					// Initial data gets no Confirm or Next button.
					return step?.InitialDataToList(response.InitialData);
				}
				if (response.Document != null)
				{
					var list = step.DocumentToList(response.Document);
					if (list == null) return null;
					// The button is chosen by the converting step, so its ConfirmButton and
					// NextButton overrides apply.
					var button = step.GetDocumentButton(response);
					if (button != null)
					{
						list.Add(button);
					}
					// The hide list is copied from the converting step, so this step's
					// HideConfirmField acts on fields that the other step built. This happens only
					// on the document path.
					NeedHideFieldList = step.NeedHideFieldList;
					return list;
				}
			}
			catch (ConvertToListException)
			{
				return null;
			}

			return null;
		}

		private FieldButton _confirmButton;

		/// <summary>
		/// Created on first use and then reused, so every list built by this instance holds the
		/// same Confirm button object.
		/// </summary>
		protected FieldButton ConfirmButton => _confirmButton ?? (_confirmButton = GetConfirmButton());

		protected virtual FieldButton GetConfirmButton()
		{
			return new FieldButton(FieldButtonType.Confirm);
		}

		/// <summary>
		/// No Next button unless a subclass overrides this; a null button is never added to the
		/// list.
		/// </summary>
		protected virtual FieldButton NextButton => null;

		/// <summary>
		/// A confirm stage gives Confirm. Otherwise a reply that is not post-confirm gives
		/// NextButton, and a post-confirm reply gets no button.
		/// </summary>
		private FieldButton GetDocumentButton(PaymentResponse response)
		{
			if (response.ConfirmStage != null)
			{
				return ConfirmButton;
			}
			if (!response.IsPostConfirm)
			{
				return NextButton;
			}
			return null;
		}

		/// <summary>
		/// The converter is built with this step's Params; the param argument is read only for its
		/// Copyable flag. The repeat button is added only when the operation is copyable and its
		/// payment type allows repeating.
		/// </summary>
		protected List<FieldViewModel> RepeatResponseToList(PaymentResponse response, RepeatPaymentParams param)
		{
			if (response.Document == null)
			{
				return null;
			}

			try
			{
				var step = GetStep(response, Params);
				var list = step.RepeatDocumentToList(response.Document);
				if ((param.Operation?.Copyable == true) && (response.PaymentType.CanRepeatHistoryOperation()))
				{
					list.Add(new FieldButton(FieldButtonType.RepeatPayment));
				}

				return list;
			}
			catch (ConvertToListException)
			{
				return null;
			}
		}

		/// <summary>
		/// Default renders a repeated document exactly like a fresh one.
		/// </summary>
		protected virtual List<FieldViewModel> RepeatDocumentToList(Document document)
		{
			return DocumentToList(document);
		}

		/// <summary>
		/// A step that only starts or edits a document (EditStep, auto-payment steps) converts
		/// nothing itself: ResponseToList asks the step registered for the reply's payment type, so
		/// the defaults give no list.
		/// </summary>
		protected virtual List<FieldViewModel> InitialDataToList(InitialData initData) => null;

		/// <summary>
		/// Default gives no list, which ResponseToList returns as null.
		/// </summary>
		protected virtual List<FieldViewModel> DocumentToList(Document document) => null;

		/// <summary>
		/// Subclasses append their body rows and return true. This default false makes
		/// ResultBillToList return null, so a step without bill support shows no bill.
		/// </summary>
		public virtual bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
		{
			return false;
		}

		/// <summary>
		/// Layout: a header with the title, up to four common rows, a 30-high spacer, the subclass
		/// rows from BillToList, then a footer. The common rows are skipped when missing or empty.
		/// </summary>
		public List<FieldViewModel> ResultBillToList(DocumentCheck bill)
		{
			if (bill == null)
			{
				return null;
			}

			var list = new List<FieldViewModel>
			{
				new FieldBillHeader()
				{
					// A missing title becomes an empty header. ToUpper uses the current culture.
					Title = bill.Title?.Trim().ToUpper() ?? ""
				}
			};
			AddBillField(bill.OperationDate, list);
			AddBillField(bill.OperationTime, list);
			AddBillField(bill.DocumentNumber, list);
			AddBillField(bill.BillingDocumentNumber, list);
			list.Add(new FieldEmpty() { FieldHeight = 30, Visible = true });
			if (!BillToList(bill, list))
			{
				return null;
			}
			list.Add(new FieldBillFooter());

			return list;
		}

		#endregion

		#region FieldCreator

		/// <summary>
		/// Callback type for the helpers below; it runs on the view model after it is created.
		/// </summary>
		protected delegate void PrepareFieldViewModel(FieldViewModel field);

		/// <summary>
		/// Contravariant in T, so a callback written for a base field type can be passed where a
		/// derived type is expected.
		/// </summary>
		protected delegate void PrepareFieldViewModel<in T>(T field) where T : FieldViewModel;

		/// <summary>
		/// Raised when a required field cannot be converted. ResponseToList and
		/// RepeatResponseToList catch it and return null for the whole list.
		/// </summary>
		public class ConvertToListException : Exception
		{
			public ConvertToListException(string message) : base(message)
			{

			}
		}

		/// <summary>
		/// Required variant: a field that cannot be converted aborts the list by throwing. The
		/// callback runs after the field is added, so it sees the item already in the list.
		/// </summary>
		protected static FieldViewModel AddFieldRequired(Field field, List<FieldViewModel> list, PrepareFieldViewModel action = null)
		{
			var fieldViewModel = FieldViewModel.Create(field);
			if (fieldViewModel == null)
			{
				throw new ConvertToListException($"Required {field}: failed create FieldViewModel");
			}
			list.Add(fieldViewModel);
			action?.Invoke(fieldViewModel);
			return fieldViewModel;
		}

		protected static T AddFieldRequired<T>(Field field, List<FieldViewModel> list, PrepareFieldViewModel<T> action = null)
			where T : FieldViewModel, new()
		{
			var fieldViewModel = FieldViewModel.Create<T>(field);
			if (fieldViewModel == null)
			{
				throw new ConvertToListException($"Required {field}: failed create FieldViewModel");
			}
			list.Add(fieldViewModel);
			action?.Invoke(fieldViewModel);
			return fieldViewModel;
		}

		/// <summary>
		/// Optional variant: a field that cannot be converted is skipped and null is returned, with
		/// no callback.
		/// </summary>
		protected static FieldViewModel AddField(Field field, List<FieldViewModel> list, PrepareFieldViewModel action = null)
		{
			var fieldViewModel = FieldViewModel.Create(field);
			if (fieldViewModel == null)
			{
				return null;
			}
			list.Add(fieldViewModel);
			action?.Invoke(fieldViewModel);
			return fieldViewModel;
		}

		protected static T AddField<T>(Field field, List<FieldViewModel> list, PrepareFieldViewModel<T> action = null)
			where T : FieldViewModel, new()
		{
			var fieldViewModel = FieldViewModel.Create<T>(field);
			if (fieldViewModel == null)
			{
				return null;
			}
			list.Add(fieldViewModel);
			action?.Invoke(fieldViewModel);
			return fieldViewModel;
		}

		/// <summary>
		/// For view models already built; a null one is skipped.
		/// </summary>
		protected static T AddField<T>(T field, List<FieldViewModel> list, PrepareFieldViewModel<T> action = null)
			where T : FieldViewModel
		{
			if (field == null)
			{
				return null;
			}
			list.Add(field);
			action?.Invoke(field);
			return field;
		}

		/// <summary>
		/// Same conversion as AddField, but nothing is added to any list.
		/// </summary>
		protected static FieldViewModel CreateFieldViewModel(Field field, PrepareFieldViewModel action = null)
		{
			var fieldViewModel = FieldViewModel.Create(field);
			if (fieldViewModel == null)
			{
				return null;
			}
			action?.Invoke(fieldViewModel);
			return fieldViewModel;
		}

		protected static T CreateFieldViewModel<T>(Field field, PrepareFieldViewModel<T> action = null)
			where T : FieldViewModel, new()
		{
			var fieldViewModel = FieldViewModel.Create<T>(field);
			if (fieldViewModel == null)
			{
				return null;
			}
			action?.Invoke(fieldViewModel);
			return fieldViewModel;
		}

		/// <summary>
		/// A null field, or one whose formatted value is null or empty, adds no row, so missing
		/// bill data leaves no blank lines.
		/// </summary>
		protected static FieldBill AddBillField(Field field, List<FieldViewModel> list, PrepareFieldViewModel<FieldBill> action = null)
		{
			if (field==null)
			{
				return null;
			}

			var fieldViewModel = new FieldBill(field);
			if (string.IsNullOrEmpty(fieldViewModel.Value))
			{
				return null;
			}
			list.Add(fieldViewModel);
			action?.Invoke(fieldViewModel);
			return fieldViewModel;
		}

		/// <summary>
		/// Returns an existing item whose Name matches. Otherwise it builds a new view model that
		/// is not added to the list, and throws when the field cannot be converted.
		/// </summary>
		protected FieldViewModel FindViewModel(IEnumerable<FieldViewModel> list, Field searchedField)
		{
			var fieldViewModel = list.FirstOrDefault(x => x.Name != null && x.Name == searchedField?.Name);
			if (fieldViewModel != null)
			{
				return fieldViewModel;
			}

			fieldViewModel = FieldViewModel.Create(searchedField);
			if (fieldViewModel == null)
			{
				throw new Exception();
			}

			return fieldViewModel;
		}

		/// <summary>
		/// Ищет поле по имени во всём возвращаемом списке
		/// </summary>
		public TViewModel FindFieldInResult<TViewModel>(string name)
			where TViewModel : FieldViewModel
		{
			// Throws InvalidCastException when the match is a different type, and
			// ArgumentNullException from FirstOrDefault when ResultFields is null.
			return (TViewModel)ResultFields.FirstOrDefault(f => f.Name != null && f.Name == name);
		}

		public TViewModel FindFieldInResult<TViewModel>(Field field)
			where TViewModel : FieldViewModel
		{
			// field must be non-null; the match is by Name, as in the string overload.
			return (TViewModel)ResultFields.FirstOrDefault(f => f.Name != null && f.Name == field.Name);
		}


		#endregion

		#region Field Hide/Show

		/// <summary>
		/// Null until AddNeedHideField runs or ResponseToList copies another step's list.
		/// </summary>
		protected List<FieldViewModel> NeedHideFieldList;

		public void AddNeedHideField(FieldViewModel field)
		{
			if (NeedHideFieldList == null)
			{
				NeedHideFieldList = new List<FieldViewModel>();
			}
			NeedHideFieldList.Add(field);
		}

		/// <summary>
		/// Прячет поля ввода
		/// </summary>
		public void HideConfirmField()
		{
			if (NeedHideFieldList.IsEmpty())
			{
				return;
			}
			foreach (var needHideField in NeedHideFieldList)
			{
				// The list is not cleared, so the same fields can be hidden and shown again any
				// number of times.
				needHideField.InternalVisibility = Windows.UI.Xaml.Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Показывает поля ввода
		/// </summary>
		public void ShowHidedField()
		{
			if (NeedHideFieldList.IsEmpty())
			{
				return;
			}
			foreach (var needHideField in NeedHideFieldList)
			{
				needHideField.InternalVisibility = Windows.UI.Xaml.Visibility.Visible;
			}
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Needs ResultResponse, and its Document when IsPostConfirm is set. The time since
		/// AuthTime is passed through TotalSecondsRoundedTo(5) and stored as a string.
		/// </summary>
		public virtual Dictionary<string, string> GetAnalyticParameters()
		{
			var analyticParameters = new Dictionary<string, string>();
			if (ResultResponse.IsPostConfirm)
			{
				analyticParameters.Add("Status", ResultResponse.Document.Status.Value.ToString());
			}
			if (Params.GetCustomParameters<RepeatPaymentParams>().IsFromNextBestAction)
			{
				analyticParameters.Add("From NBA", "true");
			}

			var timeSpan = ProfileManager.AuthTime.ElapsedTime();
			analyticParameters.Add("TimeSpentFromAuth", timeSpan.TotalSecondsRoundedTo(5).ToString());

			return analyticParameters;
		}

		#endregion
	}
}
