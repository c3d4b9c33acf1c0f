// Generated part of Jaltario/Components/Controls/ContactsListControl.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources, visual states and elements the .xaml declares (the work of the XAML
// loader), sets the x:Name fields, applies the x:Uid entries and hooks up the events it names.
using Windows.ApplicationModel.Resources;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;

namespace Jaltario.Components.Controls
{
    partial class ContactsListControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private VisualStateGroup ContactsStates;
        private VisualState Normal;
        private VisualState EmptyContacts;
        private VisualState NoAccess;
        private ContentDialog GroupSelector;
        private LiveSearchListView ContactsListView;
        private TextBlock EmptyMessage;
        private Grid NoAccessMessage;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            // <MenuFlyout x:Key="ContactMenuFlyout">: the item's DataContext is the contact it is opened on.
            var favoriteItem = new MenuFlyoutItem();
            favoriteItem.Click += MenuFlyoutItemClick;
            var contactMenuFlyout = new MenuFlyout();
            contactMenuFlyout.Items.Add(favoriteItem);
            Resources["ContactMenuFlyout"] = contactMenuFlyout;

            // x:Uid="<Uid>": the loader sets the element's properties from the entries "<Uid>.<Property>" of the
            // app's resources.
            var resources = ResourceLoader.GetForCurrentView();
            GroupSelector = new ContentDialog();
            ContactsListView = new LiveSearchListView { IsItemClickEnabled = true };
            EmptyMessage = new TextBlock { Text = resources.GetString("ContactsEmptyMessage/Text"), Visibility = Visibility.Collapsed, TextWrapping = TextWrapping.Wrap };
            NoAccessMessage = new Grid { Visibility = Visibility.Collapsed };
            NoAccessMessage.Children.Add(new TextBlock { Text = resources.GetString("ContactsNoAccessMessage/Text"), TextWrapping = TextWrapping.Wrap });

            var root = new Grid();
            root.Children.Add(GroupSelector);
            root.Children.Add(ContactsListView);
            root.Children.Add(EmptyMessage);
            root.Children.Add(NoAccessMessage);
            Content = root;

            ObjectAnimationUsingKeyFrames Show(UIElement target, Visibility value)
            {
                var animation = new ObjectAnimationUsingKeyFrames();
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame { KeyTime = System.TimeSpan.Zero, Value = value });
                Storyboard.SetTarget(animation, target);
                Storyboard.SetTargetProperty(animation, "Visibility");
                return animation;
            }

            ContactsStates = new VisualStateGroup { Name = "ContactsStates" };
            Normal = new VisualState { Name = "Normal" };
            EmptyContacts = new VisualState { Name = "EmptyContacts", Storyboard = new Storyboard() };
            EmptyContacts.Storyboard.Children.Add(Show(ContactsListView, Visibility.Collapsed));
            EmptyContacts.Storyboard.Children.Add(Show(EmptyMessage, Visibility.Visible));
            NoAccess = new VisualState { Name = "NoAccess", Storyboard = new Storyboard() };
            NoAccess.Storyboard.Children.Add(Show(ContactsListView, Visibility.Collapsed));
            NoAccess.Storyboard.Children.Add(Show(NoAccessMessage, Visibility.Visible));
            ContactsStates.States.Add(Normal);
            ContactsStates.States.Add(EmptyContacts);
            ContactsStates.States.Add(NoAccess);
            VisualStateManager.GetVisualStateGroups(root).Add(ContactsStates);

            RegisterName("GroupSelector", GroupSelector);
            RegisterName("ContactsListView", ContactsListView);
            RegisterName("EmptyMessage", EmptyMessage);
            RegisterName("NoAccessMessage", NoAccessMessage);

            GroupSelector.Closed += GroupSelectorClosed;
            ContactsListView.ItemClick += ItemClick;
            ContactsListView.ItemsSourceUpdated += LiveSearchListViewItemsSourceUpdated;

            // The item template's hold trigger (OpenMenuFlyoutAction, in the pages' markup, which is not in the build):
            // a held contact opens ContactMenuFlyout at its element, whose DataContext the menu's item inherits.
            ContactsListView.Holding += (sender, e) =>
            {
                var held = (FrameworkElement)e.OriginalSource;
                favoriteItem.DataContext = held.DataContext;
                // Text bound to the contact's MenuItemText (listed for the markup in the type info): «добавить в
                // избранные» or «удалить из избранных».
                favoriteItem.Text = (held.DataContext as Jaltario.Contacts.ContactItem)?.MenuItemText;
                contactMenuFlyout.ShowAt(held);
            };
        }
    }
}
