// Generated part of Jaltario/Pages/Partners/Controls/PartnersPushpinList.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources and the list the .xaml declares (the work of the XAML loader), sets the
// x:Name fields and hooks up the event it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace Jaltario.Pages.Partners.Controls
{
    partial class PartnersPushpinList : global::Windows.UI.Xaml.Controls.UserControl
    {
        private CollectionViewSource PushpinsListSource;
        private DataTemplate PartnerItemDataTemplate;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            PushpinsListSource = new CollectionViewSource { IsSourceGrouped = true };
            Resources["PushpinsListSource"] = PushpinsListSource;
            PartnerItemDataTemplate = new DataTemplate(() => new Grid());
            Resources["PartnerItemDataTemplate"] = PartnerItemDataTemplate;
            RegisterName("PushpinsListSource", PushpinsListSource);
            RegisterName("PartnerItemDataTemplate", PartnerItemDataTemplate);

            var list = new ListView
            {
                ItemsSource = PushpinsListSource.View,
                ItemTemplate = PartnerItemDataTemplate,
                IsItemClickEnabled = true
            };
            Content = list;

            list.ItemClick += ListOnItemClick;
        }
    }
}
