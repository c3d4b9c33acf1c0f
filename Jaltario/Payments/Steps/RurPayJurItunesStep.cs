/*
 * Builds the field lists for a legal-entity ruble payment of form type iTunes by overriding the
 * hooks of RurPayJurStep. Before the base fields it adds a promo text and an image. It turns the
 * identifier into an editable masked phone field and gives the card-nominal field a default. After
 * the fields it appends a limit text, and it shows no commission. GetAggreements fetches the
 * license terms once and caches them in Aggreements. DocumentToList rebuilds the view of an
 * existing document from its receiver, bank and external fields, and ends with an agreement
 * checkbox that controls ConfirmButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.DepositOpening;
using Jaltario.Eribv4.Requests;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
	/// <summary>
	/// iTunes
	/// </summary>
	public class RurPayJurItunesStep:  RurPayJurStep
	{
		/// <summary>
		/// The form type this step reports to the shared payment logic.
		/// </summary>
		protected override PaymentFormType SubType => PaymentFormType.iTunes;

		/// <summary>
		/// Kept as a string because field values are strings; it is assigned to the nominal field
		/// in AddFieldOther.
		/// </summary>
		private const string NominalDefault = "500";

        /// <summary>
        /// Each message field is one instance per step, so AddFieldsBefor and DocumentToList add
        /// the same object rather than copies.
        /// </summary>
        private readonly  FieldCustomString _promoMessageField = new FieldCustomString(LocalizeStrings.Get("Приобретайте музыку, фильмы, игры, приложения и многое другое"));
        private readonly FieldCustomString _limitMessageField = new FieldCustomString(LocalizeStrings.Get("мин. 500, макс. 5000 рублей"));

		protected override void AddFieldsBefor(ref List<FieldViewModel> list, RurPayJurParams rurPayJur)
		{
			// The base fields come first, so the promo text and image follow them.
			base.AddFieldsBefor(ref list, rurPayJur);

			list.Add(_promoMessageField);
			list.Add(new FieldImage() { Type = FieldImageType.iTunes });
		}

		protected override void AddFieldIdentifier(List<FieldViewModel> list, Field item, RurPayJurParams param)
		{
            // The server's identifier field is shown as a visible, editable phone field, and
            // Masked applies the phone mask to it.
            AddField<FieldPhone>(item, list,
                (FieldPhone field) => 
                    {
                        field.Visible = true;
                        field.Editable = true;
                        field.Masked();
                    }
            );
		}

		protected override void AddFieldOther(List<FieldViewModel> list, Field item, PayParameters param)
		{
			// Only the title is lowercased, so the localized phrase must itself be lowercase to
			// match; a null title skips the check and goes to the base handling.
			if (item.Title != null && item.Title.ToLower().Contains(LocalizeStrings.Get("номинал карты")))
			{
				AddField<FieldItunesNominal>(item, list,
                    (FieldItunesNominal field) =>
                        {
                            field.Value = NominalDefault;
                        });
                // Returning here keeps the base class from also adding this field.
                return;
			}
			base.AddFieldOther(list, item, param);
		}

		protected override void AddFieldsAfter(List<FieldViewModel> list, RurPayJurSbInitialData initialData, RurPayJurParams rurPayJur)
		{
			// The base is not called, so the limit message is the only thing appended after the
			// fields.
			list.Add(_limitMessageField);
		}

		/// <summary>
		/// A new button instance is created on each read of this property.
		/// </summary>
		protected override FieldViewModel InitialButton => new FieldButton(FieldButtonType.AgreementButton);

		protected override void AddComissionField(RurPayJurSbDocument rurPayJurDocument, List<FieldViewModel> list)
		{
			// Показ комиссии не нужен
		}

		public async override  Task<List<TermsResponse>> GetAggreements()
		{
			// After the first successful call, later calls return the cached list without a
			// request.
			if (Aggreements != null)
			{
				return Aggreements;
			}
			var itunes = await EribRequestManager.iTunesGetLicense();
			// The single license response is wrapped in a one-element list.
			Aggreements = new List<TermsResponse>() { itunes };
			return Aggreements;
		}

		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			var rurPayJurSbDocument = document.RurPayJurSbDocument;
			var list = new List<FieldViewModel>();
			list.Add(_promoMessageField);
			list.Add(new FieldImage() { Type = FieldImageType.iTunes });
			// The source account comes first and gets its own title.
			AddFieldRequired(
                rurPayJurSbDocument.FromResource,
                list,
                (FieldViewModel field) =>
                    {
                        field.Title = LocalizeStrings.Get("счет списания");
                    }
            );
			// With no receiver the method returns null, and the fields built so far are dropped.
			if (rurPayJurSbDocument.Receiver == null)
			{
				return null;
			}
			AddField(rurPayJurSbDocument.Receiver.Description, list);
			AddField(
                rurPayJurSbDocument.Receiver.Name,
                list,
                (FieldViewModel field) =>
                    {
                        // Name and ServiceName stay in the list but are hidden, so their values
                        // are kept without being shown.
                        field.Visible = false;
                    }
            );
			AddField(
                rurPayJurSbDocument.Receiver.ServiceName,
                list,
                (FieldViewModel field) =>
                    {
                        field.Visible = false;
                    });
			// The bank details block is optional, but a block that has no Bank makes the whole
			// result null.
			if (rurPayJurSbDocument.Receiver.BankDetails != null)
			{
				AddFieldRequired(rurPayJurSbDocument.Receiver.BankDetails.Inn, list);
				AddFieldRequired(rurPayJurSbDocument.Receiver.BankDetails.Account, list);
				if (rurPayJurSbDocument.Receiver.BankDetails.Bank != null)
				{
					AddFieldRequired(rurPayJurSbDocument.Receiver.BankDetails.Bank.Name, list);
					AddFieldRequired(rurPayJurSbDocument.Receiver.BankDetails.Bank.Bic, list);
					AddField(rurPayJurSbDocument.Receiver.BankDetails.Bank.CorAccount, list);
				}
				else
				{
					return null;
				}
			}
			if (rurPayJurSbDocument.PaymentDetails == null)
			{
				return null;
			}
			// With no external fields the list is returned without the agreement checkbox, and
			// ConfirmButton is left unchanged.
			if (rurPayJurSbDocument.PaymentDetails.ExternalFields == null)
			{
				return list;
			}
			foreach (var item in rurPayJurSbDocument.PaymentDetails.ExternalFields)
			{
				// RecIdentifier is compared with exact case, while "amount" is compared
				// case-insensitively.
				if (item.Name == "RecIdentifier")
				{
					// The identifier uses InnerParam, not data from the document, and is built as
					// the phone field above.
					AddFieldIdentifier(list, item, InnerParam);
				}
				else if (item.Name.ToLower() == "amount")
				{
                    // The amount is always built as a FieldMoney in rubles.
                    AddField<FieldMoney>(item, list,
                        (FieldMoney field) =>
                            {
					            field.SetCurrency(CurrenciesDictionary.RUB);
                            });
				}
				else
				{
                    // Other fields get rubles only when AddField produced a FieldMoney.
                    AddField(item, list,
                        (FieldViewModel field) =>
                            {
                                (field as FieldMoney)?.SetCurrency(CurrenciesDictionary.RUB);
                            });
				}
			}
            var acceptField = new FieldAcceptAggreement(LocalizeStrings.Get("С положениями и условиями согласен"), LocalizeStrings.Get("положениями и условиями"));
			AddField(acceptField, list, 
                (FieldAcceptAggreement field) =>
                    {
                        // Changes to the checkbox are passed to ConfirmButton, which starts out
                        // non-editable below.
                        field.CheckedChangedListener = ConfirmButton.CheckAgreementChanged;
                        field.IsChecked = false;
                        // The checkbox is shown only for documents awaiting confirmation, and
                        // it starts unchecked.
                        field.Visible = document.Status.Value == PaymentState.Registered;
                        AddNeedHideField(acceptField);
				    }
            );
			// Confirmation stays disabled until the checkbox listener changes it.
			ConfirmButton.Editable = false;
			return list;
		}
	}
}
