// Generated part of Jaltario/Pages/Payments/ServicesPayment/Controls/BarcodeReader.xaml, as the XAML compiler
// writes it: InitializeComponent builds the preview element the .xaml declares (the work of the XAML loader), sets
// its x:Name field and hooks up the event the .xaml names.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Payments.ServicesPayment.Controls
{
    partial class BarcodeReader : global::Windows.UI.Xaml.Controls.UserControl
    {
        private CaptureElement CaptureElement;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            CaptureElement = new CaptureElement();
            Content = CaptureElement;
            RegisterName("CaptureElement", CaptureElement);

            Loaded += OnLoaded;
        }
    }
}
