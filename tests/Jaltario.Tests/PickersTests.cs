/*
 * Each test drives a payment form through its page against a bank server host started for that
 * test. The test signs in, navigates to the form, and taps the form page's only button to open a
 * picker, either the bank list or the address book. It then picks an entry, checks the fields
 * filled once navigation returns to the same form instance, and finally pays and polls the
 * server's state for the result. `Picker` and `Pay` hold the shared steps. Test bodies run on the
 * shared UI thread through `ViewModelTests.OnUiThread` and wait with `ViewModelTests.Until`. The
 * address-book tests write contacts.json before starting the server.
 */
using Caliburn.Micro;
using Jaltario.Components.Controls;
using Jaltario.Contacts;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Pages.Payments;
using Jaltario.Pages.Payments.P2PTransfer;
using Jaltario.ServicePayment;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Jaltario.ViewModels.Payments.ServicesPayment;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The pickers a payment form's fields open from its page, against the replacement bank server.
    /// </summary>
    [Collection("IoC")]
    public class PickersTests
    {
        /// <summary>Taps the only picker button of the form's page and waits for the picker it opens.</summary>
        private static async Task<T> Picker<T>(IAdvancedNavigationService navigation, PaymentPage page)
        {
            // The page is bound to whatever view model the navigation service shows now, and this
            // must happen before Loaded is raised so the page's load handling sees it.
            page.DataContext = navigation.CurrentViewModel();
            page.RaiseLoaded();
            // `Single` throws unless the page's `StackPanel` content holds exactly one `Button`,
            // and the cast throws if `Content` is not a `StackPanel`, so this helper fits only
            // pages laid out that way.
            new ButtonAutomationPeer(((StackPanel)page.Content).Children.OfType<Button>().Single()).Invoke();
            // Unloaded is raised as a real navigation away from the page would raise it.
            page.RaiseUnloaded();
            // Navigation to the picker may finish later; `Until` polls about every 25 ms for up to
            // 200 tries, then fails the test.
            await ViewModelTests.Until(() => navigation.CurrentViewModel() is T);
            return (T)navigation.CurrentViewModel();
        }

        /// <summary>
        /// Submits a form in two clicks: the form's only button first, and then the Confirm button,
        /// which appears only after that first step answers.
        /// </summary>
        private static async Task Pay(PaymentViewModel form)
        {
            // `Single` requires exactly one `FieldButton` on the form before submitting; the
            // Confirm button is not there yet.
            form.ButtonClick(form.Fields.OfType<FieldButton>().Single());
            await ViewModelTests.Until(() => form.Fields.OfType<FieldButton>().Any(b => b.Type == FieldButtonType.Confirm));
            form.ButtonClick(form.Fields.OfType<FieldButton>().Single(b => b.Type == FieldButtonType.Confirm));
        }

        [Fact]
        public async Task RequisitesTransfer_BankFieldOpensTheBankList_TheBankFoundFillsItAndIsPaidTo()
        {
            // `await using` disposes the server host only after `OnUiThread` returns, and
            // `OnUiThread` blocks until the test body has finished.
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var navigation = (await server.SignedIn()).GetInstance<IAdvancedNavigationService>();
                // The balance is read before paying so the later check can expect exactly 1500
                // less.
                var card = server.Bank.Product("1").Balance;
                navigation.NavigateToViewModel<P2PTransferFirstStepViewModel>(new P2PTransferParameters { Type = TextBoxValidationType.AccountNumber, PreSelectedFromResource = "card:1" });
                Assert.True(navigation.AuthComplete());
                var first = (P2PTransferFirstStepViewModel)navigation.CurrentViewModel();
                // Typing an account number and pressing Next leads to the account transfer form,
                // whose `Fields` load asynchronously, hence the wait for non-null.
                first.SearchText = "40817810099910004312";
                first.AppBarButtonNextClick();
                await ViewModelTests.Until(() => (navigation.CurrentViewModel() as P2PTransferAccountViewModel)?.Fields != null);
                var form = (P2PTransferAccountViewModel)navigation.CurrentViewModel();

                // The bank list's search narrows it to the credit banks; the first one tapped fills the form.
                var page = new SelectBankPage { DataContext = await Picker<SelectBankViewModel>(navigation, new P2PTransferAccountPage()) };
                // The page is loaded before the search text is set, so its search box and list
                // exist and are bound.
                page.RaiseLoaded();
                // The text typed narrows the list; the wait expects exactly two banks left, so any
                // change in the server's bank list breaks this step.
                page.Control.Children.OfType<TextBox>().Single().Text = "кредит";
                var banks = page.Control.Children.OfType<LiveSearchListView>().Single();
                await ViewModelTests.Until(() => banks.ShownItems.Count() == 2);
                // Tapping the first shown bank returns to the form; the comparison is by
                // reference, so it must be the same form instance, not a new one.
                banks.ClickItem(banks.ShownItems.First());
                await ViewModelTests.Until(() => navigation.CurrentViewModel() == form);
                // The bank name, BIC and correspondent account fields are compared in that order
                // against the values the picked bank filled in.
                Assert.Equal(new[] { "АО Альфа-Кредит", "044525593", "30101810200000000593" },
                    new[] { "bank", "receiverBIC", "receiverCorAccount" }.Select(n => form.Fields.Single(f => f.Name == n).Value));

                // Each field is found by name; `Single` throws if a name is missing or appears
                // twice.
                foreach (var (name, value) in new[] { ("receiverSurname", "Петров"), ("receiverFirstName", "Пётр"), ("ground", "Возврат долга") })
                    form.Fields.Single(f => f.Name == name).Value = value;
                // The amount goes into the form's only `FieldBuySellAmount`; the balance check
                // below expects the card to lose exactly this sum.
                form.Fields.OfType<FieldBuySellAmount>().Single().Value = "1500";
                await Pay(form);
                await ViewModelTests.Until(() => server.Bank.Product("1").Balance == card - 1500);
                // `GetValueOrDefault` yields null for documents without a `receiverBIC` field, so
                // only a document sent to the picked bank matches.
                Assert.Contains(server.Bank.Documents.Values, d => d.Fields.GetValueOrDefault("receiverBIC") == "044525593");
            });
        }

        /// <summary>The phone's address book (contacts.json in the data folder): Анна К., +7 903 111-22-33.</summary>
        internal static void WriteAddressBook()
        {
            // `JALTARIO_DATA` must name the data folder; `Directory.CreateDirectory` throws on a
            // null path, so an unset variable fails here.
            var dataRoot = Environment.GetEnvironmentVariable("JALTARIO_DATA");
            Directory.CreateDirectory(dataRoot);
            // The file is overwritten on each call, so every test starts with the same single
            // contact holding one phone number.
            File.WriteAllText(Path.Combine(dataRoot, "contacts.json"), "[{\"firstName\":\"Анна\",\"lastName\":\"К.\",\"phones\":[\"+7 903 111-22-33\"]}]");
        }

        [Fact]
        public async Task TransferAddressBook_AHeldContactsMenuItem_MakesItAFavouriteOnTheServer()
        {
            // The address book is written before the server and app start, so the contacts list
            // finds it on load.
            WriteAddressBook();
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var navigation = (await server.SignedIn()).GetInstance<IAdvancedNavigationService>();
                // With `IsOurTransfer` set, the first step page shows the contacts list used
                // below.
                navigation.NavigateToViewModel<P2PTransferFirstStepViewModel>(new P2PTransferParameters { IsOurTransfer = true });
                Assert.True(navigation.AuthComplete());
                var page = new P2PTransferFirstStepPage { DataContext = navigation.CurrentViewModel() };
                page.RaiseLoaded();
                // The list is looked up by name inside the page's `Contacts` part; the cast fails
                // if it is not a `ListViewBase`.
                var contacts = (ListViewBase)page.Contacts.FindName("ContactsListView");
                // Contacts load asynchronously from contacts.json, so the test waits for at least
                // one to show.
                await ViewModelTests.Until(() => contacts.ShownItems.Any());

                // A held contact opens the list's own menu on it, whose item makes it a favourite (contacts/edit.do).
                contacts.HoldItem(contacts.ShownItems.OfType<ContactItem>().Single());
                ((MenuFlyout)Windows.UI.Xaml.Controls.Primitives.FlyoutBase.Open).Items.OfType<MenuFlyoutItem>().Single().Tap();
                // The favourite is stored as digits only: "+7 903 111-22-33" loses its "+7" and
                // separators and becomes "9031112233".
                await ViewModelTests.Until(() => server.Bank.State<BankServer.Erib.ContactsState>().Favourites.Contains("9031112233"));
            });
        }

        [Fact]
        public async Task MobilePayment_PhoneFieldOpensTheAddressBook_TheContactPickedIsPaid()
        {
            WriteAddressBook();
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var navigation = (await server.SignedIn()).GetInstance<IAdvancedNavigationService>();
                // Opens the provider list for the category in the parameters; the providers load
                // asynchronously, hence the wait that follows.
                navigation.NavigateToViewModel<ServicesPaymentViewModel>(new ServicesPaymentParameters { Id = "274", CategoryId = "274", Title = "Мобильная связь" });
                Assert.True(navigation.AuthComplete());
                var providers = (ServicesPaymentViewModel)navigation.CurrentViewModel();
                await ViewModelTests.Until(() => providers.PaymentElements?.Count > 0);
                // Selecting the first provider opens a `PaymentViewModel` whose fields also arrive
                // later.
                providers.PaymentElementSelected(providers.PaymentElements.First());
                await ViewModelTests.Until(() => (navigation.CurrentViewModel() as PaymentViewModel)?.Fields != null);
                var form = (PaymentViewModel)navigation.CurrentViewModel();

                // The phone field's button opens the address book; the contact picked fills the number.
                var book = await Picker<SelectPhoneViewModel>(navigation, new PaymentPage());
                await ViewModelTests.Until(() => book.ContactsList?.Count > 0);
                // `Single` holds because the address book written above has exactly one contact.
                book.ContactSelected(new ContactSelectedEventArgs(book.ContactsList.Single()));
                await ViewModelTests.Until(() => navigation.CurrentViewModel() == form);
                // The picked contact's "+7 903 111-22-33" fills the phone field as "9031112233",
                // the same digits-only form the server stores.
                Assert.Equal("9031112233", form.Fields.OfType<FieldPhone>().Single().Value);

                // The form must have exactly one resource field; its first available value is
                // chosen as the source of the payment.
                var source = form.Fields.OfType<FieldResource>().Single();
                source.SelectedItem = source.AvailableValues.First();
                form.Fields.Single(f => f.Name == "amount").Value = "300";
                await Pay(form);
                // The wait ends only once the server holds an executed document whose recipient
                // identifier is the picked number.
                await ViewModelTests.Until(() => server.Bank.Documents.Values.Any(d => d.State == "executed" && d.Fields.GetValueOrDefault("field(RecIdentifier)") == "9031112233"));
            });
        }
    }
}
