// Generated part of Jaltario/Pages/Map/Controls/PushpinList.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources and the list the .xaml declares (the work of the XAML loader), sets the
// x:Name fields and hooks up the event it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace Jaltario.Pages.Map.Controls
{
    partial class PushpinList : global::Windows.UI.Xaml.Controls.UserControl
    {
        private CollectionViewSource PushpinsListSource;
        private DataTemplate CashpointListItemDataTemplate;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            PushpinsListSource = new CollectionViewSource { IsSourceGrouped = true };
            Resources["PushpinsListSource"] = PushpinsListSource;
            CashpointListItemDataTemplate = new DataTemplate(() => new TextBlock());
            Resources["CashpointListItemDataTemplate"] = CashpointListItemDataTemplate;
            RegisterName("PushpinsListSource", PushpinsListSource);
            RegisterName("CashpointListItemDataTemplate", CashpointListItemDataTemplate);

            var list = new ListView
            {
                ItemsSource = PushpinsListSource.View,
                ItemTemplate = CashpointListItemDataTemplate,
                IsItemClickEnabled = true
            };
            Content = list;

            list.ItemClick += ListOnItemClick;
        }
    }
}
