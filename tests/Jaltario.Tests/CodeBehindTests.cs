/*
 * Drives the app's pages and controls the way a user would and checks the view model, navigation
 * or request that results. Input is simulated by raising Loaded or Tapped, invoking buttons
 * through automation peers, calling the KeyDown handler found by reflection, and clicking list
 * items. Each test first builds a container through CreateApp, which can swap the registered
 * IEribStandsFactory for one wrapping a RecordingStand, so requests the code-behind sends are
 * captured with their path and form fields. The MyFinances tests run on a UI thread through the
 * ViewModelTests helpers and poll with Until, since the chart fills in after Loaded. Being in the
 * "IoC" collection, this class does not run in parallel with other classes of that collection.
 */
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Components;
using Jaltario.Components.Controls;
using Jaltario.Core;
using Jaltario.Common.Models;
using Jaltario.Pages;
using Jaltario.Pages.Alf;
using Jaltario.Pages.Auth;
using Jaltario.Pages.Payments.P2PTransfer;
using Jaltario.Contacts;
using Jaltario.Payments;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Jaltario.RequestManagers.Erib;
using Jaltario.Requests.Erib;
using Jaltario.Stands.Erib;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Alf;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Products;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Jobs that start in the code-behind of the visual layer: its controls built with their generated parts and
    /// joined to their view models as the app's XAML joins them.
    /// </summary>
    [Collection("IoC")]
    public class CodeBehindTests
    {
        /// <summary>
        /// With stands null the container keeps TestApp's own factory. Otherwise the existing
        /// handler is unregistered before the instance is added, so the container holds only the
        /// given factory for that service.
        /// </summary>
        private static SimpleContainer CreateApp(IEribStandsFactory stands = null)
        {
            // With no synchronization context on this thread, awaits inside the app resume on the
            // thread pool rather than posting to a context left behind by an earlier test.
            SynchronizationContext.SetSynchronizationContext(null);
            return TestApp.Create(container =>
            {
                if (stands != null)
                {
                    container.UnregisterHandler(typeof(IEribStandsFactory), null);
                    container.Instance<IEribStandsFactory>(stands);
                }
            });
        }

        /// <summary>
        /// Invoking the automation peer raises Click and runs any bound command as a tap would,
        /// without real pointer input.
        /// </summary>
        private static void Tap(Button button)
        {
            new ButtonAutomationPeer(button).Invoke();
        }

        private static void PressKey(TextBox box, Windows.System.VirtualKey key)
        {
            // Reads the delegate stored behind UIElement's KeyDown and calls it with the box as
            // sender, so the control's own key handling runs. With no handler attached the field
            // is null and the call throws.
            var keyDown = (Windows.UI.Xaml.Input.KeyEventHandler)typeof(UIElement)
                .GetField("KeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box);
            keyDown(box, new Windows.UI.Xaml.Input.KeyRoutedEventArgs(key));
        }

        [Fact]
        public async Task PaymentsMenu_ListsItsGroups_AndATappedItemOpensItsPaymentScreen()
        {
            var container = CreateApp();
            // Awaited before the view is built, so demo start-up has finished when the view model
            // is resolved.
            await container.GetInstance<IDemoService>().StartDemoMode(CancellationToken.None);

            var view = new PaymentsListView { DataContext = container.GetInstance<PaymentsListViewModel>() };
            // The grouped items source is only read after Loaded has fired.
            view.RaiseLoaded();

            var list = (ListView)view.PaymentsList.Content;
            // Groups come from the collection view's CollectionGroups, so the order asserted is
            // the order in which the list shows its headers.
            var groups = ((Windows.UI.Xaml.Data.ICollectionView)list.ItemsSource).CollectionGroups.Cast<PaymentGroup>().ToList();
            Assert.Equal(new[] { PaymentGroupType.Transfers, PaymentGroupType.Payments, PaymentGroupType.Other },
                groups.Select(g => g.Type));

            // The first item of the Transfers group; clicking it should leave a PaymentViewModel
            // for the internal payment form as the current view model.
            var ownTransfer = groups[0].First();
            list.ClickItem(ownTransfer);

            var navigation = container.GetInstance<IAdvancedNavigationService>();
            var payment = Assert.IsType<PaymentViewModel>(navigation.CurrentViewModel());
            Assert.Equal(Payments.PaymentFormType.InternalPayment, payment.Parameter.PaymentType);
        }

        [Fact]
        public void PaymentsList_LoadedWithNoSettingChanged_ListsItsGroups()
        {
            CreateApp();
            // Built with no DataContext and no setting changed, so the grouping comes from the
            // control alone.
            var control = new PaymentsListControl();
            control.RaiseLoaded();

            var list = (ListView)control.Content;
            var groups = ((Windows.UI.Xaml.Data.ICollectionView)list.ItemsSource).CollectionGroups.Cast<PaymentGroup>();
            Assert.Equal(new[] { PaymentGroupType.Transfers, PaymentGroupType.Payments, PaymentGroupType.Other },
                groups.Select(g => g.Type));
        }

        [Fact]
        public void SumSelector_FixedSumsSetAfterTheList_TheSliderPicksAListedSum()
        {
            CreateApp();
            // ListSums is assigned before IsFixSums, the order the test name describes.
            var selector = new SumSelector { ListSums = new List<int> { 100, 500, 1000 } };
            selector.IsFixSums = true;

            ((SliderSelectorAdvanced)selector.FindName("SumSlider")).Value = 1;
            Assert.Equal(500, selector.Sum);
        }

        [Fact]
        public void DepositTerm_TheChosenDepositsPeriods_BoundTheTermPicked()
        {
            CreateApp();
            // Two periods, with periods[1] the longer. The 3, 0, 0 period set below is longer than
            // both, so the selector should replace it with periods[1].
            var periods = new System.Collections.ObjectModel.ObservableCollection<Jaltario.DepositOpening.Period> { new(0, 3, 0), new(1, 0, 0) };
            var selector = new PeriodSelector { Periods = periods };

            // A term past the deposit's longest is cut to it.
            selector.SelectedPeriod = new Jaltario.DepositOpening.Period(3, 0, 0);
            Assert.Equal(periods[1], selector.SelectedPeriod);
        }

        [Fact]
        public void SelfRegistration_SendsTheCardNumber_AsItsFirstStep()
        {
            var stand = new RecordingStand();
            // No answer is set, so every request gets the default status code 1 reply.
            CreateApp(new ManagersTests.StandsFactory(stand));

            var page = new SelfRegistrationPage();
            var cardStep = (Grid)page.FindName("CardNumberInput");
            // The card step is the one shown when the page opens.
            Assert.Equal(Visibility.Visible, cardStep.Visibility);

            ((TextBox)page.FindName("CardNumberTb")).Text = "4539 1488 0343 6467";
            // The first Button inside the card step grid is taken as its next button.
            var next = cardStep.FindChild<Button>(null);
            Tap(next);

            // Exactly one request is expected, because the code 1 reply stops the registration
            // after its first step.
            var request = Assert.Single(stand.Requests);
            Assert.EndsWith("/CSAMAPI/selfRegistration.do", request.Path);
            Assert.Equal("start", request.Fields["operation"]);
            // The spaces typed in the card number are not in the sent field.
            Assert.Equal("4539148803436467", request.Fields["cardNumber"]);
        }

        [Fact]
        public void SelfRegistration_ARepeatedPasswordDifferingOnlyInCase_IsNotAccepted()
        {
            CreateApp();
            var page = new SelfRegistrationPage();

            ((PasswordBox)page.FindName("PasswordTb")).Password = "Gold7rain";
            ((PasswordBox)page.FindName("PasswordRepeatTb")).Password = "gold7rain";

            Assert.False(((Button)page.FindName("PasswordRepeatButton")).IsEnabled);
        }

        [Fact]
        public async Task P2PTransfer_AContactPickedFromTheAddressBook_StartsTheTransferToItsNumber()
        {
            // JALTARIO_DATA must be set; if it is unset, the path is null and CreateDirectory
            // throws. The contacts file is written there, holding one contact with one phone, for
            // the address book to list.
            var dataRoot = Environment.GetEnvironmentVariable("JALTARIO_DATA");
            Directory.CreateDirectory(dataRoot);
            File.WriteAllText(Path.Combine(dataRoot, "contacts.json"),
                "[{\"firstName\":\"Анна\",\"lastName\":\"Петрова\",\"phones\":[\"+7 916 123-45-67\"]}]");
            // Every path gets a status code 0 reply, so the flow is not stopped. The currency
            // check also gets a card number and a RUB currency, which the transfer reads before
            // starting its form.
            var stand = new RecordingStand
            {
                Answer = path => path.EndsWith("/private/cards/currency.do")
                    ? "<response><status><code>0</code></status><cardNumber>4276********1234</cardNumber><currency><code>RUB</code></currency></response>"
                    : "<response><status><code>0</code></status></response>"
            };
            var container = CreateApp(new ManagersTests.StandsFactory(stand));
            var navigation = container.GetInstance<IAdvancedNavigationService>();
            navigation.NavigateToViewModel<P2PTransferFirstStepViewModel>(new P2PTransferParameters { IsOurTransfer = true });
            // AuthComplete is called after the navigation request and before CurrentViewModel is
            // read.
            navigation.AuthComplete();
            var transfer = Assert.IsType<P2PTransferFirstStepViewModel>(navigation.CurrentViewModel());

            var page = new P2PTransferFirstStepPage { DataContext = transfer };
            page.RaiseLoaded();
            var contactList = (ListViewBase)page.Contacts.FindName("ContactsListView");
            // Polls up to 100 times at 20 ms, about two seconds, for the contacts to load. If none
            // appear, the Single below fails.
            for (var i = 0; i < 100 && !contactList.ShownItems.Any(); i++)
                await Task.Delay(20);
            contactList.ClickItem(contactList.ShownItems.OfType<ContactItem>().Single(c => c.Name.Contains("Анна")));
            // Same bounded wait, this time for the transfer form request.
            for (var i = 0; i < 100 && !stand.Requests.Any(r => r.Path.EndsWith("/private/payments/payment.do")); i++)
                await Task.Delay(20);

            // The transfer checks the contact's number, then starts the transfer form for it.
            var check = stand.Requests.Single(r => r.Path.EndsWith("/private/cards/currency.do"));
            // The check sends a single field: the phone "+7 916 123-45-67" cut to its ten digits,
            // without the +7 prefix, spaces or dashes.
            Assert.Equal("9161234567", check.Fields.Values.Single());
            var start = stand.Requests.Single(r => r.Path.EndsWith("/private/payments/payment.do"));
            Assert.Equal("RurPayment", start.Fields["form"]);
            Assert.Equal("init", start.Fields["operation"]);
        }

        [Fact]
        public void P2PTransfer_DeleteAndBackspaceInTheMiddleOfATypedName_RemoveOneCharacterEach()
        {
            CreateApp();
            var box = (TextBox)new P2PTransferControl().FindName("MagicAutoBox");
            box.Text = "Maria";

            // A name has no mask: Delete removes the character after the caret, Backspace the one before it.
            box.Select(2, 0);
            PressKey(box, Windows.System.VirtualKey.Delete);
            Assert.Equal("Maia", box.Text);
            PressKey(box, Windows.System.VirtualKey.Back);
            Assert.Equal("Mia", box.Text);
            Assert.Equal(1, box.SelectionStart);
        }

        [Fact]
        public void P2PTransfer_BackspaceAtTheStartOfTheBox_ChangesNothing()
        {
            CreateApp();
            var box = (TextBox)new P2PTransferControl().FindName("MagicAutoBox");

            box.Text = "Maria";
            box.Select(0, 0);
            // With the caret at 0 there is nothing before it, so the text stays unchanged.
            PressKey(box, Windows.System.VirtualKey.Back);
            Assert.Equal("Maria", box.Text);

            // A card number is shown in the card mask.
            box.Text = "4276380044445555";
            Assert.Equal("4276 3800 4444 5555", box.Text);
            // Backspace at the start of the masked text changes neither the digits nor the
            // grouping.
            box.Select(0, 0);
            PressKey(box, Windows.System.VirtualKey.Back);
            Assert.Equal("4276 3800 4444 5555", box.Text);
        }

        [Fact]
        public void MyFinances_ACardTappedOnTheChart_OpensItsDetails()
        {
            // The chart and page need a UI thread, and the asserts run inside it.
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await ViewModelTests.StartDemo();
                var finances = ViewModelTests.Open<MyFinancesViewModel>(container);
                var page = new MyFinancesPage { DataContext = finances };
                page.RaiseLoaded();
                var chart = page.FindChild<PieChart>(null);
                // CurrentItem being set shows the chart has drawn its segments.
                await ViewModelTests.Until(() => chart.CurrentItem != null);

                // A segment's Tag is its product's place in MiniProducts; the tapped one turns to the top and is the
                // chart's CurrentItem, which the page passes to ProductOnTap.
                var place = finances.MiniProducts.IndexOf(finances.MiniProducts.Single(p => p.ProductId == "card:1"));
                ((Canvas)chart.FindName("root")).Children.OfType<Windows.UI.Xaml.Shapes.Path>().Single(p => (int)p.Tag == place).RaiseTapped();
                await ViewModelTests.Until(() => chart.CurrentItem is Card);
                // The tap goes to the single Button among the page's root panel children.
                Tap(((Panel)page.Content).Children.OfType<Button>().Single());

                var navigation = container.GetInstance<IAdvancedNavigationService>();
                var details = Assert.IsType<CardDetailsViewModel>(navigation.CurrentViewModel());
                Assert.Equal("card:1", details.Product.ProductId);

                // Over 19 segments the chart merges the smallest of a type: the merged one (drawn first) is a list of its
                // products, which opens the products list, where a product opens its details.
                navigation.GoBack();
                // The old page is unloaded before a second page is built on the same view model.
                page.RaiseUnloaded();
                var card = finances.MiniProducts[place];
                // Twenty-one copies of the same card. Three merged into one segment leave 18 + 1 =
                // 19 segments, which is why the merged list holds 3 products.
                finances.MiniProducts = new System.Collections.ObjectModel.ObservableCollection<ProductMini>(Enumerable.Repeat(card, 21));
                page = new MyFinancesPage { DataContext = finances };
                page.RaiseLoaded();
                chart = page.FindChild<PieChart>(null);
                await ViewModelTests.Until(() => chart.CurrentItem != null);
                ((Canvas)chart.FindName("root")).Children.OfType<Windows.UI.Xaml.Shapes.Path>().First().RaiseTapped();
                // Tapping the merged segment makes a ListProduct, not a Card, the current item.
                await ViewModelTests.Until(() => chart.CurrentItem is ListProduct);
                Tap(((Panel)page.Content).Children.OfType<Button>().Single());
                var list = Assert.IsType<ProductsListViewModel>(navigation.CurrentViewModel());
                Assert.Equal(3, list.Products.Count);
                // ProductOnTap is called on the view model directly, with no list view built.
                list.ProductOnTap(list.Products[0]);
                Assert.Equal("card:1", Assert.IsType<CardDetailsViewModel>(navigation.CurrentViewModel()).Product.ProductId);
            });
        }

        [Fact]
        public void MyFinances_TheChartDrawnAgainForTheSameProducts_ShowsTheSameTotal()
        {
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await ViewModelTests.StartDemo();
                var finances = ViewModelTests.Open<MyFinancesViewModel>(container);
                var page = new MyFinancesPage { DataContext = finances };
                page.RaiseLoaded();
                var chart = page.FindChild<PieChart>(null);
                await ViewModelTests.Until(() => chart.CurrentItem != null);
                // The total text and the drawn list are kept to compare against the redraw.
                var total = chart.TotalAmountString;
                var drawn = chart.List;

                // A new collection with the same items is assigned, so the chart redraws. Until
                // waits for List to be a new object rather than the same one.
                finances.MiniProducts = new System.Collections.ObjectModel.ObservableCollection<ProductMini>(finances.MiniProducts);
                await ViewModelTests.Until(() => chart.List != drawn);

                Assert.Equal(total, chart.TotalAmountString);
                Assert.Equal(drawn.Count, chart.List.Count);
            });
        }

        /// <summary>
        /// An ERIB stand that records each request and answers it (by default with a status that stops the flow).
        /// </summary>
        private sealed class RecordingStand : IEribStand
        {
            /// <summary>
            /// A concurrent queue, because with no synchronization context requests can be enqueued
            /// from pool threads while the test polls it.
            /// </summary>
            public System.Collections.Concurrent.ConcurrentQueue<(string Path, Dictionary<string, string> Fields)> Requests { get; } =
                new System.Collections.Concurrent.ConcurrentQueue<(string, Dictionary<string, string>)>();

            /// <summary>
            /// Default reply with status code 1, which stops the flows under test after their first
            /// request.
            /// </summary>
            public Func<string, string> Answer { get; set; } = path => "<response><status><code>1</code></status></response>";

            public Task<T> SendRequest<T>(string path, Dictionary<string, string> postData = null, Dictionary<string, string> httpHeaders = null)
            {
                // A null postData is recorded as an empty dictionary, so tests can read Fields
                // without a null check. The reply for the path is parsed into T at once and
                // returned as a completed task.
                Requests.Enqueue((path, postData ?? new Dictionary<string, string>()));
                return Task.FromResult(XmlUtility.XmlStr2Obj<T>(Answer(path)));
            }

            public Task<T> SendRequest<T>(string path, Dictionary<string, string> postData, string filePropertyName, byte[] fileData)
            {
                // The file name and bytes are dropped; the request is recorded like a plain one.
                return SendRequest<T>(path, postData);
            }

            public void Cancel()
            {
            }

            public string SetAuthenticatedHost(string host)
            {
                // Returns the host unchanged.
                return host;
            }

            public string CsaUrl => "https://csa.stand";
            public string EribConfigUrl => "/config.xml";
            public string DepositsConfigurationsUrl => "/deposits.xml";
            public string RecommendedServicesUrl => "/promo.xml";
            public string MFMUrl => "";
            public string DaldaRexPushUrl => "";
            public string CashpointsUrl => "";
            public string PartnersUrl => "";
            public IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; } = new BasePrimaryServicePaymentIds();
            /// <summary>
            /// The stand serves as its own IEribRequest.
            /// </summary>
            public IEribRequest Request => this;
        }
    }
}
