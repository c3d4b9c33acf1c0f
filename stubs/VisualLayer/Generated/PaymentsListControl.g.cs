// Generated part of Jaltario/Components/Controls/PaymentsListControl.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader), sets the x:Name fields
// and hooks up the events it names.
namespace Jaltario.Components.Controls
{
    partial class PaymentsListControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private global::Windows.UI.Xaml.Data.CollectionViewSource PaymentListSourse;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            PaymentListSourse = new global::Windows.UI.Xaml.Data.CollectionViewSource { IsSourceGrouped = true };
            Resources["PaymentListSourse"] = PaymentListSourse;
            RegisterName("PaymentListSourse", PaymentListSourse);

            var listView = new global::Windows.UI.Xaml.Controls.ListView
            {
                ItemsSource = PaymentListSourse.View,
                IsItemClickEnabled = true
            };
            Content = listView;

            Loaded += ControlLoaded;
            listView.ItemClick += ItemClick;
        }
    }
}
