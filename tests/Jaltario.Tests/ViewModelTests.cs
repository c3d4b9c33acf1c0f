/*
 * The tests build the app's container and either start demo mode (`StartDemo`) or sign in to a
 * bank server host. They open a screen through the navigation service and poll with `Until` until
 * its asynchronous loading shows data. Every test body runs through `OnUiThread` on one shared
 * background thread whose `UiThreadContext` queues posted work in order. Awaits inside a test
 * resume on that thread. Exceptions thrown by queued work are kept in `Failure`; `OnUiThread`
 * fails the test with them when the body ends, and `Until` fails it while polling. The `UiThread`
 * state is static, so tests run through it one callback at a time.
 */
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Manager;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Payments;
using Jaltario.Requests.Erib.Exceptions;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Alf;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.AutoPayment;
using Jaltario.ViewModels.Payments.DepositOpening;
using Jaltario.ViewModels.Payments.Ima;
using Jaltario.ViewModels.Payments.Template;
using Jaltario.ViewModels.Products;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Screens of each feature as the app joins them: the demo client signed in, a screen opened
    /// through the navigation service, and its activation loading the data through its manager from
    /// the demo stands.
    /// </summary>
    [Collection("IoC")]
    public class ViewModelTests
    {
        internal static async Task<SimpleContainer> StartDemo()
        {
            // The colour resources are set right after the container is built, before any screen
            // is opened. Each key gets a fully opaque colour.
            var container = TestApp.Create();
            // The app's colour resources, which App.xaml's merged dictionaries would supply.
            var resources = Application.Current.Resources;
            resources[AppResourceDictionary.sbColorBlack3Key] = Color.FromArgb(255, 51, 51, 51);
            resources[AppResourceDictionary.SbColorGreenKey] = Color.FromArgb(255, 16, 137, 62);
            resources[AppResourceDictionary.SbColorOrangeKey] = Color.FromArgb(255, 240, 125, 0);
            resources[AppResourceDictionary.SbColorRedKey] = Color.FromArgb(255, 220, 40, 40);
            resources[AppResourceDictionary.SbColorGray0Key] = Color.FromArgb(255, 153, 153, 153);
            resources[AppResourceDictionary.sbColorGray2Key] = Color.FromArgb(255, 204, 204, 204);
            resources[AppResourceDictionary.SbColorFailed] = Color.FromArgb(255, 220, 40, 40);
            resources[AppResourceDictionary.sbColorNewKey] = Color.FromArgb(255, 16, 137, 62);

            // Demo mode is awaited, so the demo client is signed in before the caller opens
            // screens; `CancellationToken.None` means it is never cancelled.
            await container.GetInstance<IDemoService>().StartDemoMode(CancellationToken.None);
            return container;
        }

        /// <summary>
        /// The app runs its screens on one UI thread: awaited work comes back to it, and work the
        /// app leaves running (sign-in follow-ups) keeps running there after a screen is done. The
        /// tests share such a thread, whose synchronization context plays the UI thread, and each
        /// test body runs on it.
        /// </summary>
        private static readonly Lazy<UiThreadContext> UiThread = new Lazy<UiThreadContext>(() =>
        {
            // Created once, on first use. The thread is a background thread so it does not keep
            // the test process alive, and `Run` never returns because the queue is never marked
            // complete.
            var context = new UiThreadContext();
            var thread = new Thread(() =>
            {
                // The context is installed on the new thread itself, so awaits made there resume
                // through its queue.
                SynchronizationContext.SetSynchronizationContext(context);
                context.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            return context;
        });

        /// <summary>
        /// Posts the test body to the UI thread and blocks the calling thread until the body
        /// finishes, fails, or 60 seconds pass.
        /// </summary>
        internal static void OnUiThread(Func<Task> test)
        {
            var context = UiThread.Value;
            // `RunContinuationsAsynchronously` keeps continuations of `done.Task` from running
            // inline on the UI thread when its result is set.
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            context.Post(async _ =>
            {
                // `Failure` is cleared per test, so only exceptions raised after this point fail
                // it, including ones from earlier tests' work that is still running.
                context.Failure = null;
                try
                {
                    // Awaits inside `test` come back through the context's queue, so the whole
                    // body runs on the UI thread.
                    await test();
                    // An exception of an async void handler (a screen's activation) fails the
                    // test too.
                    if (context.Failure != null)
                    {
                        done.SetException(context.Failure);
                        return;
                    }
                    done.SetResult(true);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            }, null);

            // A body that is still running after 60 seconds fails with this message; the body
            // itself is not stopped and keeps occupying the thread.
            Assert.True(((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(60)), "the test did not finish");
            // `GetResult` rethrows the body's own exception on the test thread, not one wrapped in
            // an `AggregateException`.
            done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// A single-consumer queue that runs posted callbacks one at a time on the thread that
        /// calls `Run`.
        /// </summary>
        private sealed class UiThreadContext : SynchronizationContext
        {
            private readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> _queue =
                new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();

            public Exception Failure { get; set; }

            public override void Post(SendOrPostCallback d, object state)
            {
                // Posted work runs later, in the order it was posted.
                _queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                // `Send` runs the callback at once on the caller's thread, not on the UI thread.
                d(state);
            }

            public void Run()
            {
                foreach (var item in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        // Exceptions from async void handlers are raised through the context's
                        // posted callbacks, so they land here.
                        item.Key(item.Value);
                    }
                    catch (Exception ex)
                    {
                        // Only the first exception is kept, and the loop keeps running so later
                        // work and later tests still run.
                        Failure = Failure ?? ex;
                    }
                }
            }
        }

        internal static T Open<T>(SimpleContainer container, object parameter = null)
        {
            // Asserts that navigation succeeded and that the current view model is of type `T`,
            // and returns it.
            var navigation = container.GetInstance<IAdvancedNavigationService>();
            Assert.True(navigation.NavigateToViewModel<T>(parameter));
            return Assert.IsType<T>(navigation.CurrentViewModel());
        }

        internal static string Text(string key)
        {
            // Assertions compare against the localized string for the key, so they match whatever
            // the app displays.
            return Jaltario.Common.Utils.LocalizeStrings.Get(key);
        }

        /// <summary>
        /// Activation handlers are async void; this waits until the screen shows what it loaded.
        /// </summary>
        internal static async Task Until(Func<bool> condition)
        {
            // Checks up to 200 times, 25 ms apart, which is about five seconds, before the final
            // assert.
            for (var i = 0; i < 200 && !condition(); i++)
            {
                // A screen whose loading failed will never show its data.
                var failure = UiThread.Value.Failure;
                if (failure != null)
                {
                    // `ExceptionDispatchInfo` rethrows the kept failure with its original stack
                    // trace.
                    ExceptionDispatchInfo.Capture(failure).Throw();
                }

                await Task.Delay(25);
            }

            // The condition is checked once more after the loop, so success on the last delay
            // still passes.
            Assert.True(condition(), "the screen did not load its data");
        }

        [Fact]
        public void Products_CardScreenFromTheProductList_LoadsTheCardDetailsAndOffersItsActions()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();
                var products = await container.GetInstance<IProductsManager>().GetProductsAsync(false);
                var card = products.OfType<Card>().Single(c => c.Id == "1");

                var list = Open<ProductsListViewModel>(container, new ListProduct { Products = new List<IProduct> { card } });
                // Tapping the card navigates to its details screen, which then becomes the current
                // view model.
                list.ProductOnTap(card);
                var screen = Assert.IsType<CardDetailsViewModel>(container.GetInstance<IAdvancedNavigationService>().CurrentViewModel());

                Assert.Same(card, screen.Product);
                Assert.Equal(ProductDetailsPivotItemType.Details, screen.PivotItems[0].Type);
                // This starts loading the details; the data arrives asynchronously, hence the
                // `Until` that follows.
                screen.LoadPivotItemData();
                await Until(() => screen.Details != null && screen.FooterItems != null);

                Assert.Contains(screen.Details, d => d.Contains("40817810038001234567"));
                Assert.Contains(screen.FooterItems, f => f.Text == Text("Пополнить"));
            });
        }

        [Fact]
        public void History_Load_ShowsTheFirstPageOfOperations()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = container.GetInstance<HistoryViewModel>();
                // `Load` is awaited, but the operations list may still be filled afterwards, so
                // the test polls.
                await screen.Load(true);

                await Until(() => screen.HistoryOperations != null && screen.HistoryOperations.Count > 0);
            });
        }

        [Fact]
        public void Templates_Activation_ListsTheClientsTemplates()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = Open<TemplatesListViewModel>(container);
                await Until(() => screen.Templates != null && screen.Templates.Count > 0);
            });
        }

        [Fact]
        public void AutoPayments_Activation_ListsTheRegularPayments()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = Open<AutoPaymentsViewModel>(container);
                await Until(() => screen.AutoPayments != null && screen.AutoPayments.Count > 0);

                // Once the list is filled, the page state must report it as not empty.
                Assert.Equal(AutoPaymentsPageState.IsNotEmpty, screen.PageState);
            });
        }

        [Fact]
        public void Deposits_InDemoMode_OpeningADepositIsRefusedBeforeTheScreenOpens()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                var rates = Open<RatesViewModel>(container);

                // In demo mode, navigating to deposit opening throws, and the current screen stays
                // the rates screen, so the refusal happens before any screen change.
                Assert.Throws<DemoAccessDeniedException>(() => navigation.NavigateToViewModel<DepositOpeningViewModel>());
                Assert.Same(rates, navigation.CurrentViewModel());
            });
        }

        [Fact]
        public void MetalAccounts_Activation_ListsTheMetalsThatCanBeOpened()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = Open<SelectImaTypeViewModel>(container);
                await Until(() => screen.ImaTypes != null);

                Assert.NotEmpty(screen.ImaTypes);
            });
        }

        [Fact]
        public void Transfers_PaymentScreen_StartsTheTransferAndShowsItsFields()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();
                var accounts = (await container.GetInstance<IProductsManager>().GetProductsAsync(false)).OfType<Account>().ToList();

                var screen = Open<PaymentViewModel>(container, new PayParameters
                {
                    PaymentType = PaymentFormType.Internal,
                    Header = "ПЕРЕВОД МЕЖДУ СВОИМИ СЧЕТАМИ",
                    FieldPrepareParameters = new FieldsPrepareParameters { PreSelectedToResource = accounts[0].ProductId }
                });
                // `Step` is set when the pay service answers the start of the transfer.
                await Until(() => screen.Step != null);

                Assert.True(screen.Step.IsSuccess);
                Assert.NotEmpty(screen.Fields);
            });
        }

        [Fact]
        public void Transfers_PaymentScreenWithContinue_ShowsTheStepTheCallerStarted()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();
                var accounts = (await container.GetInstance<IProductsManager>().GetProductsAsync(false)).OfType<Account>().ToList();
                var parameters = new PayParameters
                {
                    PaymentType = PaymentFormType.Internal,
                    Header = "ПЕРЕВОД МЕЖДУ СВОИМИ СЧЕТАМИ",
                    FieldPrepareParameters = new FieldsPrepareParameters { PreSelectedFromResource = accounts[0].ProductId }
                };
                // As the transfer screens do: the step is started first, then the payment screen is
                // opened to continue it.
                var started = await container.GetInstance<IPayService>().Start(parameters);
                parameters.Action = PayAction.Continue;

                var screen = Open<PaymentViewModel>(container, parameters);
                await Until(() => screen.Step != null);

                // The screen shows the exact step instance that was started, and the pay service
                // still reports it as its last step.
                Assert.Same(started, screen.Step);
                Assert.Same(started, container.GetInstance<IPayService>().GetLastStep());
            });
        }

        [Fact]
        public void Finances_Activation_ListsTheProductSummaries()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = Open<MyFinancesViewModel>(container);
                await Until(() => screen.MiniProducts != null);

                Assert.NotEmpty(screen.MiniProducts);
            });
        }

        [Fact]
        public void Products_CreditCardScreen_ShowsTheDebtInsteadOfTheRawDetails()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();
                var products = await container.GetInstance<IProductsManager>().GetProductsAsync(false);
                // The test relies on card "4" in the demo data being a credit card that is not
                // blocked.
                var card = products.OfType<Card>().Single(c => c.Id == "4");

                var list = Open<ProductsListViewModel>(container, new ListProduct { Products = new List<IProduct> { card } });
                list.ProductOnTap(card);
                var screen = Assert.IsType<CardDetailsViewModel>(container.GetInstance<IAdvancedNavigationService>().CurrentViewModel());
                screen.LoadPivotItemData();
                await Until(() => screen.HeaderItems != null);

                // A credit card that is not blocked gets its debt view as the balance item, with the
                // minimum payment first among the amounts offered for a top-up.
                var debt = Assert.IsType<DebtDetailViewModel>(screen.HeaderItems[0]);
                Assert.Same(debt, screen.DebtInfo);
                Assert.Equal(Text("Минимальный платеж"), debt.PaymentAutocompletionItems[0].Title);
            });
        }

        [Fact]
        public async Task ForgotPin_AfterADigitTyped_TheNewPinStartsEmpty()
        {
            // This test runs against the bank server host, whose registration state it reads
            // below.
            await using var server = await BankServerHost.Start();
            OnUiThread(async () =>
            {
                var screen = Open<Jaltario.ViewModels.Auth.RegistrationViewModel>(await server.SignedIn());
                await Until(() => screen.PageState == Jaltario.Common.Services.AuthState.SixthStep);
                // One digit is typed before going through the forgotten-password path, so the
                // check below shows whether that digit was dropped.
                screen.PinKeyboardClick("2");
                screen.ForgotPasswordButtonOnClick();
                await Until(() => screen.PageState == Jaltario.Common.Services.AuthState.FirstStep);
                screen.StartRegistration(server.Bank.Customer.Login);
                await Until(() => screen.PageState == Jaltario.Common.Services.AuthState.ThirdStep);
                // The SMS code is read from the server's latest registration.
                screen.RegistrationSmsConfirm(server.Bank.State<BankServer.Csa.CsaState>().Registrations.Values.Last().SmsCode);
                await Until(() => screen.PageState == Jaltario.Common.Services.AuthState.FourthStep);
                // "1357913579" is the new PIN "13579" typed twice. If the earlier "2" had been
                // kept, the PIN would begin with it and the final wait would fail.
                foreach (var digit in "1357913579")
                {
                    screen.PinKeyboardClick(digit.ToString());
                }

                await Until(() => server.Bank.State<BankServer.Csa.CsaState>().Registrations.Values.Last().Pin == "13579");
            });
        }

        [Fact]
        public void Postcard_WithOnlyItsCoverSet_DoesNotFlipToTheEmptyBack()
        {
            OnUiThread(async () =>
            {
                var container = TestApp.Create();
                // Only the cover image is stored, as a single byte, so the postcard has a cover
                // and no back.
                await container.GetInstance<Common.IImageManager>().Set(Common.Utils.ImageUrlHelper.GetPostcardImageKey(PostcardType.cover), new byte[] { 1 });
                var screen = Open<Jaltario.ViewModels.Auth.RegistrationViewModel>(container);
                await Until(() => screen.Postcard?.CoverPath != null);
                // The page state is set directly so the test can check that rotating the postcard
                // leaves it unchanged.
                screen.PageState = Jaltario.Common.Services.AuthState.WaitForStep3;

                screen.RotatePostcard();

                Assert.Equal(Jaltario.Common.Services.AuthState.WaitForStep3, screen.PageState);
            });
        }
    }
}
