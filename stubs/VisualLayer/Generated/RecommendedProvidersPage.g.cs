// Generated part of Jaltario/Pages/Payments/ServicesPaymentRecommended/RecommendedProvidersPage.xaml, as the XAML compiler writes it: the .xaml declares an empty page, so
// InitializeComponent loads nothing.
namespace Jaltario.Pages.Payments.ServicesPaymentRecommended
{
    partial class RecommendedProvidersPage : global::Windows.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
        }
    }
}
