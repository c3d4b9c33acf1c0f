/*
 * Turns a card-blocking claim into form fields in two ways. InitialDataToList builds the first
 * form from initial data, and DocumentToList builds the form for a document. Each returns null
 * when its claim section is missing, and each keeps the full name as a hidden field.
 */
using System.Collections.Generic;
using Jaltario.Common.Utils;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
	public class BlockingCardStep : PayStep<BlockingCardParams>
	{
		/// <summary>
		/// The card is locked to the pre-selected resource from BaseFieldsParams, so only the
		/// reason is left to choose. This form ends with an InitialData button, which
		/// DocumentToList does not add.
		/// </summary>
		protected override List<FieldViewModel> InitialDataToList(InitialData initData)
		{
			BlockingCardClaimInitialData blockingCardClaimInitialData = initData.BlockingCardClaim;

			if (blockingCardClaimInitialData == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

			AddFieldRequired(blockingCardClaimInitialData.Card, fields, (FieldResource f) =>
			{
				f.Editable = false;
				f.SetPreSelectedValue(this.BaseFieldsParams.PreSelectedFromResource);
			});

			AddFieldRequired(blockingCardClaimInitialData.Reason, fields, (FieldList f) =>
			{
				// A placeholder entry with only a Title and no Value goes in at index 0, so the
				// list opens on an entry that carries no value rather than on the first real
				// reason.
				f.AvailableValues.Insert(0, new ListValueItemViewModel { Title = LocalizeStrings.Get("Не выбрано") });
				f.ValidateMessage = LocalizeStrings.Get("Пожалуйста выберите причину блокировки");
			});

			AddFieldRequired(blockingCardClaimInitialData.FullName, fields, f => f.Visible = false);

			fields.Add(new FieldButton(FieldButtonType.InitialData));

			return fields;
		}

		protected override List<FieldViewModel> DocumentToList(Document document)
		{
            BlockingCardClaimDocument blockingCardClaimDocument = document.BlockingCardClaimDocument;

			if (blockingCardClaimDocument == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

			// In the document form the card keeps its own editable state and gets a message asking
			// which card to block.
			AddFieldRequired(blockingCardClaimDocument.Card, fields, (FieldResource f) =>
			{
				f.ValidateMessage = LocalizeStrings.Get("Выберите карту, которую собираетесь заблокировать");
			});

			AddFieldRequired(blockingCardClaimDocument.Reason, fields);

			AddFieldRequired(blockingCardClaimDocument.FullName, fields, f => f.Visible = false);

			return fields;
		}
	}
}
