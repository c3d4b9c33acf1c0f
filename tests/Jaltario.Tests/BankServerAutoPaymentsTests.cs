using Caliburn.Micro;
using Jaltario.AutoPayments;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Components.Controls;
using Jaltario.Payments;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Utils;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Autopayments and autotransfers of the app against the replacement bank server (stubs/BankServer),
    /// started in this process, through the app's own screens and steps.
    /// </summary>
    [Collection("IoC")]
    public class BankServerAutoPaymentsTests
    {
        /// <summary>The Автоплатежи list, which shows autotransfers once the configuration enables them.</summary>
        private static async Task<IEnumerable<RegularPayment>> Listed(SimpleContainer container)
        {
            var configurations = container.GetInstance<IAppConfigurations>();
            configurations.LoadConfiguration();
            await ViewModelTests.Until(() => configurations.P2PAutoTransfer);
            return await container.GetInstance<IAutoPaymentManager>().GetAutoPaymentListAsync(true);
        }

        [Fact]
        public async Task AutoTransfer_ToAClientsCard_FromTheAutoPaymentsPage_IsCreatedByCard()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                navigation.NavigateToViewModel<P2PTransferFirstStepViewModel>(new P2PTransferParameters { IsOurTransfer = true, IsAutoTransfer = true, Type = TextBoxValidationType.Auto });
                Assert.True(navigation.AuthComplete());
                var screen = (P2PTransferFirstStepViewModel)navigation.CurrentViewModel();
                screen.PaymentType = TextBoxValidationType.CardNumber;
                screen.SearchText = "4276380044445555";
                screen.AppBarButtonNextClick();

                FieldButton Button(FieldButtonType type) => (navigation.CurrentViewModel() as PaymentViewModel)?.Fields?.OfType<FieldButton>().SingleOrDefault(b => b.Type == type);
                await ViewModelTests.Until(() => Button(FieldButtonType.InitialData) != null);
                var payment = (PaymentViewModel)navigation.CurrentViewModel();
                payment.Fields.OfType<FieldMoney>().Single().Value = "450";
                var from = payment.Fields.OfType<FieldResource>().Single();
                from.SelectedItem = from.AvailableValues.First();
                payment.ButtonClick(Button(FieldButtonType.InitialData));
                await ViewModelTests.Until(() => Button(FieldButtonType.NextStepPayment) != null);
                Assert.Equal("4276380044445555", payment.Fields.Single(f => f.Name == "externalCardNumber").Value);
                payment.ButtonClick(Button(FieldButtonType.NextStepPayment));
                await ViewModelTests.Until(() => Button(FieldButtonType.Confirm) != null);
                payment.ButtonClick(Button(FieldButtonType.Confirm));

                Assert.Contains(await Listed(container), a => a.Amount.Amount == 450 && a.Type.Value == AutoPaymentType.autoTransfer);
            });
        }

        [Fact]
        public async Task AutoTransfer_BetweenOwnCards_FromTheAutoPaymentsList_IsCreated()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var list = new PaymentsListControl { IsAutoPayment = true, ShowAutoTransfer = true };
            PayParameters parameters = null;
            list.ItemSelected += (sender, e) => parameters = (PayParameters)e.Parameter;
            list.RaiseLoaded();
            var view = (ListView)list.Content;
            view.ClickItem(view.ShownItems.OfType<PaymentItem>().Single(i => i.Name == "Между своими счетами"));

            var pay = container.GetInstance<IPayService>();
            var form = await pay.Start(parameters);
            Assert.True(form.IsSuccess);
            var document = await pay.Next(form);
            document.ResultFields.Single(f => f.Name == "sellAmount").Value = "1200";
            Assert.True((await pay.Confirm(await pay.Next(document))).IsSuccess);

            Assert.Contains(await Listed(container), a => a.Amount.Amount == 1200 && a.Type.Value == AutoPaymentType.autoTransfer);
        }
    }
}
