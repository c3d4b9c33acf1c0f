// Stand-in for the page of P2PTransferFirstStepViewModel, whose XAML is not in the first commit: the recipient box
// (P2PTransferControl) and the address book (ContactsListControl), bound to the view model (DataContext) as the
// page's {Binding} entries would (the box's text and types both ways), with the contact list's events routed to the
// view model's handlers as cal:Message.Attach does ($selectedContact). The bindings are made when the page is loaded.
using System;
using System.ComponentModel;
using Jaltario.Components.Controls;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Payments.P2PTransfer
{
    public sealed class P2PTransferFirstStepPage : Page
    {
        public P2PTransferFirstStepPage()
        {
            Recipient = new P2PTransferControl();
            Contacts = new ContactsListControl();
            var panel = new StackPanel();
            panel.Children.Add(Recipient);
            panel.Children.Add(Contacts);
            Content = panel;
            Loaded += (sender, e) => Bind(DataContext as P2PTransferFirstStepViewModel);
        }

        public P2PTransferControl Recipient { get; }

        public ContactsListControl Contacts { get; }

        private void Bind(P2PTransferFirstStepViewModel viewModel)
        {
            // A page shown again is loaded again; its bindings stay.
            if (viewModel == null || Recipient.DataContext == viewModel)
                return;
            Recipient.DataContext = viewModel;

            // A change that a binding passes on is not passed back while it is being applied.
            var updating = false;

            void Update(Action apply)
            {
                if (updating)
                    return;
                updating = true;
                try
                {
                    apply();
                }
                finally
                {
                    updating = false;
                }
            }

            void Apply(string name)
            {
                Update(() =>
                {
                    var all = string.IsNullOrEmpty(name);
                    if (all || name == nameof(viewModel.ShowAccount))
                        Recipient.ShowAccount = viewModel.ShowAccount;
                    if (all || name == nameof(viewModel.PaymentType))
                        Recipient.ValidationType = viewModel.PaymentType;
                    if (all || name == nameof(viewModel.AutoType))
                        Recipient.AutoType = viewModel.AutoType;
                    if ((all || name == nameof(viewModel.SearchText)) && viewModel.SearchText != null)
                        Recipient.SearchText = viewModel.SearchText;
                    if (all || name == nameof(viewModel.SearchText))
                        Contacts.Filter = viewModel.SearchText;
                    if (all || name == nameof(viewModel.P2PContacts) || name == nameof(viewModel.P2PContacts.IsContactsAccess))
                        Contacts.AccessSetting = viewModel.P2PContacts?.IsContactsAccess ?? false;
                    if (all || name == nameof(viewModel.P2PContacts) || name == nameof(viewModel.P2PContacts.Contacts))
                        Contacts.ItemsSource = viewModel.P2PContacts?.Contacts;
                });
            }

            Apply(null);
            ((INotifyPropertyChanged)viewModel).PropertyChanged += (sender, e) => Apply(e.PropertyName);
            if (viewModel.P2PContacts != null)
                ((INotifyPropertyChanged)viewModel.P2PContacts).PropertyChanged += (sender, e) => Apply(e.PropertyName);

            Recipient.RegisterPropertyChangedCallback(P2PTransferControl.SearchTextProperty, (s, p) => Update(() => viewModel.SearchText = Recipient.SearchText));
            Recipient.RegisterPropertyChangedCallback(P2PTransferControl.ValidationTypeProperty, (s, p) => Update(() => viewModel.PaymentType = Recipient.ValidationType));
            Recipient.RegisterPropertyChangedCallback(P2PTransferControl.AutoTypeProperty, (s, p) => Update(() => viewModel.AutoType = Recipient.AutoType));
            Recipient.RegisterPropertyChangedCallback(P2PTransferControl.TextCompleteProperty, (s, p) => Update(() => viewModel.AppBarButtonNextIsEnabled = Recipient.TextComplete));

            Contacts.ContactSelected += (sender, e) => viewModel.ContactSelected(e);
            Contacts.ContactAddToFavorite += (sender, e) => viewModel.ContactAddToFavorite(e);
            Contacts.ContactDeleteFromFavorite += (sender, e) => viewModel.ContactDeleteFromFavorite(e);
        }
    }
}
