/*
 * Code-behind for the recommended providers page; it only loads its XAML.
 */
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Payments.ServicesPaymentRecommended {
    public sealed partial class RecommendedProvidersPage : Page
    {
        public RecommendedProvidersPage()
        {
            InitializeComponent();
        }
    }
}
