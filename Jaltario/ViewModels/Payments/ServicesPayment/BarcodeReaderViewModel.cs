/*
 * Turns a scanned barcode into a payment form. The raw barcode text is UTF-8 encoded, converted to
 * Base64 and stored in RurPayJur custom parameters. The payment screen then opens with the source
 * product from Parameter preselected.
 */
using System;
using System.Text;
using Caliburn.Micro;
using Jaltario.Api;
using Jaltario.Navigation.Abstract;
using Jaltario.Pages.Payments.ServicesPayment.Controls;
using Jaltario.Payments;
using Jaltario.ServicePayment;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Payments.ServicesPayment
{
    [DemoMarker(false)]
    public class BarcodeReaderViewModel : ViewModelBase
    {
        ServicesPaymentParameters _parameter;
        public ServicesPaymentParameters Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public void OnBarcodeCaptured(BarcodeCapturedEventArgs e)
        {
            // The barcode is passed on as Base64 of its UTF-8 bytes; for example, "abc" becomes
            // bytes 61 62 63 and then "YWJj".
            string barcode = Convert.ToBase64String(Encoding.UTF8.GetBytes(e.Barcode));
            // Stays null when no Parameter was set, so no source product is preselected.
            var preSelectedFromResource = Parameter?.FromProductId;

            PayParameters parameter = new PayParameters()
            {
                PaymentType = PaymentFormType.RurPayJur,
                FieldPrepareParameters = new FieldsPrepareParameters()
                {
                    PreSelectedFromResource = preSelectedFromResource
                }
            };
            parameter.AddCustomParameter(new RurPayJurParams()
            {
                Barcode = barcode
            });

            NavigationService.NavigateToViewModel<PaymentViewModel>(parameter);
        }
    }
}
