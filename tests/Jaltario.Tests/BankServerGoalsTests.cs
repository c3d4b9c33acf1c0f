using Caliburn.Micro;
using Jaltario.Api.Common.Managers;
using Jaltario.Common;
using Jaltario.Common.Manager;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Pages.Products;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Other;
using Jaltario.ViewModels.Products;
using Windows.UI;
using Windows.UI.Xaml;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Goals, deposits and a credit card's pages against the replacement bank server, started in
    /// this process, through the app's own payment steps and screens.
    /// </summary>
    [Collection("IoC")]
    public class BankServerGoalsTests
    {
        [Fact]
        public async Task Goal_WithdrawnFromItsPage_IsTheSource_AndItsBalanceFalls()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var balance = server.Bank.Product("8").Balance;
            // The menu, where the goal's page is opened from, has loaded the products and goals.
            await container.GetInstance<IProductsManager>().GetProductsAsync(true);
            await container.GetInstance<IProductsManager>().LoadTargets();

            // As the goal page's «Вывести» opens the transfer between own accounts: the goal preselected as the source.
            var pay = container.GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.Internal };
            parameters.FieldPrepareParameters.PreSelectedFromResource = "account:8";
            var form = await pay.Start(parameters);
            Assert.Equal("account:8", form.ResultFields.OfType<FieldResource>().First(f => f.Name == "fromResource").SelectedItem?.Value);
            form.ResultFields.OfType<FieldInternalPayment>().Single().SumValue = "5000";
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);

            Assert.Equal(balance - 5000, server.Bank.Product("8").Balance);
        }

        [Fact]
        public async Task Deposit_Renamed_KeepsItsKindsTerms_NoTopUpNorWithdrawal()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedInFromTheStartScreen();
                // App.xaml's colour of the close button.
                Application.Current.Resources[AppResourceDictionary.sbColorOrKey] = Color.FromArgb(255, 242, 140, 0);
                var products = container.GetInstance<IProductsManager>();
                var deposit = (await products.GetProductsAsync(true)).OfType<Account>().Single(a => a.Id == "4");
                // As the rename dialog's Save sends it; then the menu opens the deposit.
                Assert.True(await container.GetInstance<IProductDetailsManager>().EditProductName(deposit.ProductType, deposit.Id, "Копилка"));
                deposit = (await products.GetProductsAsync(true)).OfType<Account>().Single(a => a.Id == "4");
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                navigation.NavigateToViewModel<ProductDetailsViewModel>(deposit, deposit.ProductType.ToString());
                var page = Assert.IsType<AccountDetailsViewModel>(navigation.CurrentViewModel());
                page.LoadPivotItemData();
                await ViewModelTests.Until(() => page.FooterItems != null);

                Assert.Equal("Копилка", page.Product.Name);
                Assert.DoesNotContain(page.FooterItems, f => f.Text == "Пополнить" || f.Text == "Вывести");
            });
        }
    

        [Fact]
        public async Task Goal_GivenAPicture_ShowsItAfterANewSignIn()
        {
            await using var server = await BankServerHost.Start();
            // As the goal's edit screen sends the picture picked for it.
            var targets = (await server.SignedIn()).GetInstance<ITargetsManager>();
            Assert.True(await targets.TargetEditAsync("8", "Отпуск", "Море летом", DateTimeOffset.Now.AddYears(1), "120 000,00", new byte[] { 1, 2, 3 }));

            // The next sign-in's menu loads the goals.
            var products = (await server.SignedIn()).GetInstance<IProductsManager>();
            await products.LoadTargets();
            Assert.EndsWith("/images/goals/8.png", products.GetTargets().Single(t => t.Id == "8").StaticImageUrl);
        }
    

        [Fact]
        public async Task Goal_PhotoRefusedByTheServer_KeepsTheOldPhoto()
        {
            await using var server = await BankServerHost.Start();
            // A goal whose date has come: the server refuses its edit, the new photo's too.
            server.Bank.Product("8").CloseDate = DateTime.Today;
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedInFromTheStartScreen();
                var products = container.GetInstance<IProductsManager>();
                await products.LoadTargets();
                // As the goal's page header: its photo shown, «изменить» chosen, a photo picked and cropped.
                var header = new TargetDetailsHeaderViewModel(products.GetTargets().Single(t => t.Id == "8"), container.GetInstance<ITargetsManager>(),
                    ManagersTests.Fake.Of<IMessageDialogService>(("ShowDialog", a => Task.FromResult(DialogResult.Option1))),
                    ManagersTests.Fake.Of<ICapabilitiesService>(),
                    ManagersTests.Fake.Of<IExtendedFilePickerService>(("OpenImageAndCrop", a => Task.FromResult(new byte[] { 1, 2, 3 }))));
                await ViewModelTests.Until(() => header.ImageSource != null);
                var photo = header.ImageSource;
                header.ImageBlockTapped();
                var windows = (WindowManager)container.GetInstance<IWindowManager>();
                await ViewModelTests.Until(() => windows.Dialogs.OfType<StatusMessageViewModel>().Any() && !windows.Dialogs.OfType<LoadingViewModel>().Any());
                // The header takes the refused edit's answer after its loading has closed.
                await Task.Delay(200);

                Assert.Equal("Дата достижения цели должна быть позже сегодняшней.", windows.Dialogs.OfType<StatusMessageViewModel>().Single().StatusMessages.Single().Text);
                Assert.Equal(photo, header.ImageSource);
            });
        }

        [Fact]
        public async Task Goal_ItsNameShown_ThenItsCategoryChanged_ShowsTheNewName()
        {
            await using var server = await BankServerHost.Start();
            var products = (await server.SignedIn()).GetInstance<IProductsManager>();
            await products.LoadTargets();
            var goal = products.GetTargets().Single(t => t.Id == "8");
            Assert.Equal("Отпуск", goal.Name);

            goal.CategoryName = "Отдых";

            Assert.Equal("Отдых", goal.Name);
        }

        [Fact]
        public async Task Goal_OfAListedType_Edited_KeepsItsTypesName()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var targets = container.GetInstance<ITargetsManager>();
            var goal = await targets.TargetCreateAsync(TargetType.RENOVATION, null, "Кухня", DateTimeOffset.Now.AddYears(1), "80 000,00", false, "", null);
            Assert.True(await targets.TargetCreateConfirmAsync(goal.Id));
            // As the goal's edit screen sends it: the name it shows, which is the comment of a goal of a listed type.
            Assert.True(await targets.TargetEditAsync(goal.Id, goal.Name, "Кухня", DateTimeOffset.Now.AddYears(1), "90 000,00", null));

            var products = container.GetInstance<IProductsManager>();
            await products.LoadTargets(true);
            Assert.Equal("Ремонт", products.GetTargets().Single(t => t.Id == goal.Id).CategoryName);
        }

        [Fact]
        public async Task CreditCard_DebtHelp_ShowsTheReportsDate_AndThePageTheDebt()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedInFromTheStartScreen();
                var card = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Card>().Single(c => c.Id == "3");
                // As the menu opens the card; its debt's «Как погасить задолженность» opens the help.
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                navigation.NavigateToViewModel<ProductDetailsViewModel>(card, card.ProductType.ToString());
                var page = Assert.IsType<CardDetailsViewModel>(navigation.CurrentViewModel());
                page.LoadPivotItemData();
                await ViewModelTests.Until(() => page.DebtInfo != null);
                Assert.Equal(15000.00, page.DebtInfo.Items.Single(i => i.Title == ViewModelTests.Text("Задолженность на сегодня")).Value is Money debt ? debt.Amount : 0);
                page.DebtHelpClick();

                // The help's text gives the report's date and the minimum payment's.
                var help = Assert.IsType<DebtDetailsHelpViewModel>(navigation.CurrentViewModel());
                var report = help.Parameter.DebtInfoResult.DebtInfo.LastBillingDate.Value;
                Assert.InRange(report, DateTime.Today.AddMonths(-1).AddDays(1), DateTime.Today);
                Assert.Equal(report.AddDays(20), help.Parameter.MinPaymentDate.Value);
            });
        }
    }
}
