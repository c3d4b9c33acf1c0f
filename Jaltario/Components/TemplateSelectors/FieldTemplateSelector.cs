/*
 * Chooses the template for a payment form field whenever the control's content changes. Templates
 * come in through the settable properties, and the handler tests the new field view model in a
 * fixed order: hidden fields first, then one type check per field kind, with the first match
 * winning. Several field kinds share a template, and an unrecognised type falls back to the
 * not-visible template, as hidden fields do.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

using FieldCurrency = Jaltario.Payments.ViewModels.CustomFields.FieldCurrency;

namespace Jaltario.Components.TemplateSelectors
{
	/// <summary>
	/// Derives from ContentControl rather than DataTemplateSelector, so the choice is made again
	/// each time Content is replaced.
	/// </summary>
	public class FieldTemplateSelector : ContentControl
	{
		/// <summary>
		/// Serves hidden fields of any type, and also any field type that none of the checks
		/// recognises.
		/// </summary>
		public DataTemplate FieldNotVisibleTemplate { get; set; }
		public DataTemplate FieldEmptyTemplate { get; set; }
		/// <summary>
		/// Shared by FieldResource and FieldAccountPercentTransfer fields.
		/// </summary>
		public DataTemplate FieldResourseTemplate { get; set; }
		public DataTemplate FieldListTemplate { get; set; }
		public DataTemplate FieldStringTemplate { get; set; }
		/// <summary>
		/// Shared by FieldMoney and FieldCourse fields; FieldColorMoney has its own template.
		/// </summary>
		public DataTemplate FieldMoneyTemplate { get; set; }
		public DataTemplate FieldColorMoneyTemplate { get; set; }
		public DataTemplate FieldNumberTemplate { get; set; }
		public DataTemplate FieldPhoneTemplate { get; set; }
		public DataTemplate FieldDateTemplate { get; set; }
		/// <summary>
		/// Used for FieldButton fields.
		/// </summary>
		public DataTemplate FieldButtonNext { get; set; }
		public DataTemplate FieldImaMassTemplate { get; set; }
		public DataTemplate FieldInternalTemplate { get; set; }
		public DataTemplate FieldCustomStringTemplate { get; set; }
		public DataTemplate FieldInformTemplate { get; set; }
		public DataTemplate FieldImage { get; set; }
		public DataTemplate FieldServicePaymentElementTemplate { get; set; }
		public DataTemplate FieldItunesNominalTemplate { get; set; }
		public DataTemplate FieldPhoneAndAccountTemplate { get; set; }
		public DataTemplate FieldBankInfoTemplate { get; set; }
		public DataTemplate FieldP2PMessageTemplate { get; set; }
		/// <summary>
		/// FieldMoneyWithComission and FieldMoneyWithCalculator each get their own template instead
		/// of the plain money one.
		/// </summary>
		public DataTemplate FieldMoneyWithComissionTemplate { get; set; }
		public DataTemplate FieldMoneyWithCalculatorTemplate { get; set; }
		public DataTemplate FieldQrButtonTemplate { get; set; }
		public DataTemplate FieldSelectOfficeTemplate { get; set; }
		public DataTemplate FieldAcceptAggreementTemplate { get; set; }
		public DataTemplate FieldLoanCardOfferTemplate { get; set; }
		public DataTemplate FieldLoanCardOfferOtherDetailsTemplate { get; set; }
		public DataTemplate FieldMapImageTemplate { get; set; }
		/// <summary>
		/// Used for FieldP2PImageHeader fields.
		/// </summary>
		public DataTemplate FieldP2PHeaderTemplate { get; set; }
		public DataTemplate FieldAutoTransferCardPhoneTemplate { get; set; }
		/// <summary>
		/// The alias at the top of the file makes the check for this template test the CustomFields
		/// FieldCurrency type.
		/// </summary>
		public DataTemplate FieldCurrencyTemplate { get; set; }
		public DataTemplate FieldDocumentWithAutocompletionTemplate { get; set; }
		public DataTemplate FieldCheckboxTemplate { get; set; }
		
		/// <summary>
		/// Because each test uses 'is', a field whose class derives from a type tested earlier
		/// receives that earlier template, so a subtype must be checked above its base type to get
		/// its own.
		/// </summary>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);

			// A direct cast: null content passes and returns below, leaving the previous template
			// in place, while non-null content of another type throws InvalidCastException.
			var fieldData = (FieldViewModel)newContent;
			if (fieldData == null)
				return;
		
			// Visibility wins over type: a hidden FieldMoney, for example, gets
			// FieldNotVisibleTemplate, not FieldMoneyTemplate.
			if(fieldData.Visible == false)
				ContentTemplate = FieldNotVisibleTemplate;
			else if (fieldData is FieldEmpty)
				ContentTemplate = FieldEmptyTemplate;
			else if (fieldData is FieldResource)
				ContentTemplate = FieldResourseTemplate;
			else if (fieldData is FieldList)
				ContentTemplate = FieldListTemplate;
			else if (fieldData is FieldString)
				ContentTemplate = FieldStringTemplate;
			else if (fieldData is FieldMoney)
				ContentTemplate = FieldMoneyTemplate;
			else if (fieldData is FieldCourse)
				ContentTemplate = FieldMoneyTemplate;
			else if (fieldData is FieldColorMoney)
				ContentTemplate = FieldColorMoneyTemplate;
			else if (fieldData is FieldNumber)
				ContentTemplate = FieldNumberTemplate;
			else if (fieldData is FieldPhone)
				ContentTemplate = FieldPhoneTemplate;
			else if (fieldData is FieldDate)
				ContentTemplate = FieldDateTemplate;
			else if (fieldData is FieldInternalPayment)
				ContentTemplate = FieldInternalTemplate;
			else if (fieldData is FieldAccountPercentTransfer)
				ContentTemplate = FieldResourseTemplate;
			else if (fieldData is FieldImaMass)
				ContentTemplate = FieldImaMassTemplate;
			else if (fieldData is FieldButton)
				ContentTemplate = FieldButtonNext;
			else if (fieldData is FieldCustomString)
				ContentTemplate = FieldCustomStringTemplate;
			else if (fieldData is FieldInform)
				ContentTemplate = FieldInformTemplate;
			else if (fieldData is FieldImage)
				ContentTemplate = FieldImage;
			else if (fieldData is FieldServicePaymentElement)
				ContentTemplate = FieldServicePaymentElementTemplate;
			else if (fieldData is FieldItunesNominal)
				ContentTemplate = FieldItunesNominalTemplate;
			else if (fieldData is FieldPhoneAndAccount)
				ContentTemplate = FieldPhoneAndAccountTemplate;
			else if (fieldData is FieldBankInfo)
				ContentTemplate = FieldBankInfoTemplate;
			else if (fieldData is FieldP2PMessage)
				ContentTemplate = FieldP2PMessageTemplate;
			else if (fieldData is FieldP2PImageHeader)
				ContentTemplate = FieldP2PHeaderTemplate;
			else if (fieldData is FieldMoneyWithComission)
				ContentTemplate = FieldMoneyWithComissionTemplate;
			else if (fieldData is FieldMoneyWithCalculator)
				ContentTemplate = FieldMoneyWithCalculatorTemplate;
			else if (fieldData is FieldQrButton)
				ContentTemplate = FieldQrButtonTemplate;
			else if (fieldData is FieldSelectOffice)
				ContentTemplate = FieldSelectOfficeTemplate;
			else if(fieldData is FieldAcceptAggreement)
				ContentTemplate = FieldAcceptAggreementTemplate;
			else if(fieldData is FieldLoanCardOffer)
				ContentTemplate = FieldLoanCardOfferTemplate;
			else if (fieldData is FieldLoanCardOfferOtherDetails)
				ContentTemplate = FieldLoanCardOfferOtherDetailsTemplate;
			else if (fieldData is FieldMapImage)
				ContentTemplate = FieldMapImageTemplate;
			else if (fieldData is FieldAutoTransferCardPhone)
				ContentTemplate = FieldAutoTransferCardPhoneTemplate;
			else if (fieldData is FieldCurrency)
				ContentTemplate = FieldCurrencyTemplate;
			else if(fieldData is FieldDocumentWithAutocompletion)
				ContentTemplate = FieldDocumentWithAutocompletionTemplate;
			else if (fieldData is FieldCheckbox)
				ContentTemplate = FieldCheckboxTemplate;
			else
				ContentTemplate = FieldNotVisibleTemplate;
		}
	}
}
