/*
 * Drives a popup for trading precious metal through a payment flow: it decides whether the user is
 * buying metal, selling it, or must first open a metal account, and then moves on to the payment
 * screen. On activation, InitPage starts a Prepare pay step, loads the metal products, and takes
 * the source resource, target resource and mass fields from that step's result. SetVisualState
 * holds the central rule and runs whenever the source resource or the metal changes. It filters
 * the targets, sets the amount direction and picks the ImaOperation. NextStep then branches on
 * that operation, either opening an account directly or calling the service's Next on the stored
 * step.
 */
namespace Jaltario.ViewModels.Payments.Ima
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Core.Extensions;
    using Jaltario.Common;
    using Jaltario.Common.Models;
    using Jaltario.Common.Utils;
    using Jaltario.Payments;
    using Jaltario.Payments.Steps;
    using Jaltario.Payments.ViewModels;
    using Jaltario.Payments.ViewModels.CustomFields;
    using Jaltario.Utils;
    using Jaltario.Ima;

    /// <summary>
    /// Представляет купить/продать металл
    /// </summary>
    [DemoMarker(false)]
    public class ImaBuySellViewModel : PopupLoadingViewModel
    {
        private readonly IPayService _payService;
        private readonly IImaManager _imaManager;

        /// <summary>
        /// Parameters of the Prepare call made in InitPage. CreateParam later sets a header and
        /// analytics name on them, and OnActivate reads them to tell whether initialization is
        /// still needed.
        /// </summary>
        private PayParameters _param;

        /// <summary>
        /// Step returned by Start. Its result fields supply the resource and mass fields, and
        /// CreateParam passes it to the service's Next.
        /// </summary>
        private PayStep _payStep;

        /// <summary>
        /// Unfiltered copy of the target values, taken once in InitPage. SetVisualState always
        /// filters from this copy, so a list narrowed for one operation can widen again for
        /// another.
        /// </summary>
        private List<ResourceValueItemViewModel> _avalibleValuesToResource;

        #region Observerd_Fields

        /// <summary>
        /// Written only by SetVisualState. It chooses the branch in NextStep and the header in
        /// CreateParam.
        /// </summary>
        private ImaOperation _imaOperation;

        private FieldResource _fromResource;
        private FieldResource _toResource;

        private FieldImaMass _imaMass;

        private List<ImaProduct> _imaList;

        private ImaProduct _selectedItem;

        #endregion

        #region Properties

        public ImaOperation ImaOperation
        {
            get { return _imaOperation; }
            set
			{
                if (_imaOperation == value) return;
                _imaOperation = value;
                NotifyOfPropertyChange(() => ImaOperation);
            }
        }

        public FieldResource FromResourse
        {
            get { return _fromResource; }
            private set
			{
                // Equals skips the change notification when the same value is assigned again.
                if (Equals(_fromResource, value)) return;
                _fromResource = value;
                NotifyOfPropertyChange(() => FromResourse);
            }
        }
        public FieldResource ToResourse
        {
            get { return _toResource; }
            private set
			{
                if (Equals(_toResource, value)) return;
                _toResource = value;
                NotifyOfPropertyChange(() => ToResourse);
            }
        }

        public FieldImaMass ImaMass
        {
            get { return _imaMass; }
            private set
			{
                if (Equals(_imaMass, value)) return;
                _imaMass = value;
                NotifyOfPropertyChange(() => ImaMass);
            }
        }

        public List<ImaProduct> ImaList
        {
            get { return _imaList; }
            set
			{
                if (Equals(_imaList, value)) return;
                _imaList = value;
                NotifyOfPropertyChange(() => ImaList);
            }
        }
        public ImaProduct SelectedItem
        {
            get { return _selectedItem; }
            set
			{
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                NotifyOfPropertyChange(() => SelectedItem);
            }
        }
        #endregion

        public ImaBuySellViewModel(IPayService payService, IImaManager imaManager)
        {
            this._payService = payService;
            this._imaManager = imaManager;

        }

        /// <summary>
        /// InitPage runs only while the step or the parameters are missing. A later activation
        /// after a successful load therefore keeps the current state, while a cancelled load, which
        /// leaves _payStep null, is retried.
        /// </summary>
        protected override async void OnActivate()
        {
            base.OnActivate();
            if ((this._payStep == null) || (this._param == null))
            {
                await this.AddTask(this.InitPage);
            }
        }

        private async Task InitPage(CancellationToken token)
        {
            this._param = new PayParameters
            {
                Action = PayAction.Prepare,
                PaymentType = PaymentFormType.ImaForm,
                TypeAnalyticsName = "CoursesMetal"
            };
            PayStep step = await this._payService.Start(this._param, token);
            if (token.IsCancellationRequested)
            {
                return;
            }
            this._payStep = step;
            // ImaList is assigned before the cancellation check. On cancellation only _payStep is
            // cleared, so the next activation runs the whole initialization again.
            List<ImaProduct> openingTypes = await this._imaManager.GetImaOpeningTypesAsync();
            this.ImaList = openingTypes;
            if (token.IsCancellationRequested)
            {
                this._payStep = null;
                return;
            }
            // The initial data names the source and target fields, and FindFieldInResult locates
            // them among the step's result fields.
            IMAPaymentInitialData imaResultData = this._payStep.ResultResponse.InitialData.IMAPayment;
            this.FromResourse = this._payStep.FindFieldInResult<FieldResource>(imaResultData.FromResource);
            // The mass field is the first result field of type FieldImaMass, or null if there is
            // none.
            this.ImaMass = this._payStep.ResultFields.FirstOrDefault(i => i is FieldImaMass) as FieldImaMass;
            this.ToResourse = _payStep.FindFieldInResult<FieldResource>(imaResultData.ToResource);
            this.ToResourse.Editable = true;
            // The copy is taken before SetVisualState ever replaces AvailableValues.
            this._avalibleValuesToResource = new List<ResourceValueItemViewModel>(this.ToResourse.AvailableValues);
            if (!this.ImaList.IsEmpty())
            {
                this.SelectedItem = this.ImaList.FirstOrDefault();
            }
            // The listener is attached last because the SetVisualState it triggers reads
            // ToResourse, ImaMass, the snapshot and SelectedItem, all of which are set above.
            this.FromResourse.ResourceChangedListener = this.ResourceChanged;
        }
        /// <summary>
        /// The argument is ignored. SetVisualState reads FromResourse.SelectedItem itself.
        /// </summary>
        private void ResourceChanged(ResourceValueItemViewModel selectedResource)
        {
            this.SetVisualState();
        }

        /// <summary>
        /// Recomputes the same state for a change of metal as ResourceChanged does for a change of
        /// source.
        /// </summary>
        public void ImaChanged()
        {
            this.SetVisualState();
        }

        /// <summary>
        /// Example: when the source is a metal product, the operation is Sell, metal targets are
        /// removed, and the amount is fixed on the charge-off side. When the source is not metal
        /// but some target shares the selected metal's currency, the operation is Buy, and only
        /// those targets remain. Otherwise the target is hidden and the operation is
        /// OpenImaAccount.
        /// </summary>
        private void SetVisualState()
        {
            ResourceValueItemViewModel selectedFromResource = this.FromResourse.SelectedItem;
            // The current target is captured before AvailableValues is replaced, so it can be
            // restored below if it survives the filter.
            ResourceValueItemViewModel itemToSelect = this.ToResourse.SelectedItem;
            if (selectedFromResource.Product.ProductType == ProductType.IMA)
            {
                this.ToResourse.InternalVisibility = Windows.UI.Xaml.Visibility.Visible;
                this.ToResourse.AvailableValues = this._avalibleValuesToResource.Where(r => r.Product.ProductType != ProductType.IMA).ToList();
                this.ImaMass.PaymentDirection = ExactAmountType.ChargeOffFieldExact;
                this.ImaOperation = ImaOperation.Sell;
                // Keeps the metal selection in step with the source account's currency. If no
                // listed metal matches, the previous selection is kept.
                SelectedItem = ImaList.FirstOrDefault(m => m.Currency == selectedFromResource.Currency) ?? SelectedItem;
            }
            else if (SelectedItem?.Currency != null && _avalibleValuesToResource.Any(i => i.Currency == SelectedItem.Currency))
            {
                // Buy case: only targets in the selected metal's currency stay, and the mass is
                // fixed on the destination side.
                this.ToResourse.InternalVisibility = Windows.UI.Xaml.Visibility.Visible;
                this.ToResourse.AvailableValues = this._avalibleValuesToResource.Where(r => r.Currency == SelectedItem.Currency).ToList();
                this.ImaMass.PaymentDirection = ExactAmountType.DestinationFieldExact;
                this.ImaOperation = ImaOperation.Buy;
            }
            else
            {
                // OpenImaAccount case: the target list and its selection are left as they were,
                // only hidden.
                this.ToResourse.InternalVisibility = Windows.UI.Xaml.Visibility.Collapsed;
                this.ImaMass.PaymentDirection = ExactAmountType.DestinationFieldExact;
                this.ImaOperation = ImaOperation.OpenImaAccount;
            }
            // The previous target is kept only if it is still among the filtered values. Otherwise
            // the first one is taken, or none if the filtered list is empty.
            if (this.ImaOperation != ImaOperation.OpenImaAccount)
            {
                if ((itemToSelect != null) && (this.ToResourse.AvailableValues.Contains(itemToSelect)))
                {
                    this.ToResourse.SelectedItem = itemToSelect;
                }
                else
                {
                    this.ToResourse.SelectedItem = this.ToResourse.AvailableValues.FirstOrDefault();
                }
            }
            // The mass field's metal follows SelectedItem, which in the Sell case may just have
            // been switched to the source's currency.
            this.ImaMass.Metall = this.MetalFromSelectedIndex();
        }

        /// <summary>
        /// Осуществляет переход к следующему шагу перевода
        /// </summary>
        public async void NextStep()
        {
            // The analytics type comes from the parameters stored on the step, not from _param.
            IAnalyticsEventManager analyticsEventManager = this.AnalyticsManager.WithParam("Type", this._payStep.Params.TypeAnalyticsName);
            // Opening an account needs no further service call, so it navigates at once.
            if (this.ImaOperation == ImaOperation.OpenImaAccount)
            {
                analyticsEventManager.SendEvent("Payment Init Open Click");
                this.NavigateToOpenImaAccount();
                return;
            }
            analyticsEventManager.SendEvent("Payment Init Next Click");
            await this.NavigateToBuySellImaAccount();
        }

        private void NavigateToOpenImaAccount()
        {
            // Init parameters for the open-account form carry the entered mass as the buy amount
            // and the chosen source product as the preselected source.
            PayParameters param = new PayParameters
            {
                Action = PayAction.Init,
                PaymentType = PaymentFormType.IMAPaymentOpenForm,
                Header = LocalizeStrings.Get("ОТКРЫТЬ ОМС"),
                FieldPrepareParameters = new FieldsPrepareParameters
                {
                    BuyAmount = this.ImaMass.Nominal,
                    PreSelectedFromResource = this.FromResourse.SelectedItem.Product.ProductId
                },
                TypeAnalyticsName = "CoursesMetalOpen"
            };
            // The metal and the chosen product's Id travel as a custom parameter of the open form.
            param.AddCustomParameter(new ImaOpeningParams
            {
                Metall = this.MetalFromSelectedIndex(),
                ImaOpenId = this.SelectedItem.Id
            });
            this.NavigationService.NavigateToViewModelAndDeletePrevious<PaymentViewModel>(param);
        }

        private async Task NavigateToBuySellImaAccount()
        {
            // CreateParam runs as a cancellable task. A cancelled task and a null result, which
            // CreateParam returns on cancellation, both abort navigation.
            TaskCancellable<PayParameters> task = await this.AddTask(this.CreateParam);
            if ((task.IsCanceled) || (task.Result == null))
            {
                return;
            }
            PayParameters param = task.Result;
            this.NavigationService.NavigateToViewModelAndDeletePrevious<PaymentViewModel>(param);
        }

        #region Mapping
        /// <summary>
        /// Создает параметры подготовки операции
        /// </summary>
        private async Task<PayParameters> CreateParam(CancellationToken token)
        {
            // Normally InitPage has already set this, and the same fields are used if it has not.
            if (this._param == null)
			{
                this._param = new PayParameters
                {
                    Action = PayAction.Prepare,
                    PaymentType = PaymentFormType.ImaForm
                };
            }
            // OpenImaAccount has no case here because NextStep never routes it to this method, so
            // the header stays unchanged.
            switch (this.ImaOperation)
            {
                case ImaOperation.Buy:
                    this._param.Header = LocalizeStrings.Get("КУПИТЬ МЕТАЛЛ");
                    this._param.TypeAnalyticsName = "CoursesMetalBuy";
                    break;
                case ImaOperation.Sell:
                    this._param.Header = LocalizeStrings.Get("ПРОДАТЬ МЕТАЛЛ");
                    this._param.TypeAnalyticsName = "CoursesMetalSell";
                    break;
            }
            // The amount direction and metal come from the mass field as set by SetVisualState
            // before Next is called.
            ImaPaymentParams imaParams = this._param.GetCustomParameters< ImaPaymentParams>();
            imaParams.AmountType = ImaMass.PaymentDirection;
            imaParams.Metall = ImaMass.Metall;
            PayStep step = await this._payService.Next(this._payStep, token);
            if (token.IsCancellationRequested)
            {
                return null;
            }
            // The next step's parameters become the navigation parameter of PaymentViewModel, and
            // the popup's page is removed from the navigation history.
            return step.Params;
        }
        /// <summary>
        /// Needs SelectedItem to be set, and maps its currency to a metal through ImaUtils.
        /// </summary>
        private Metall MetalFromSelectedIndex()
        {
            return ImaUtils.CurrencyToMetall(this.SelectedItem.Currency);
        }

        #endregion
    }
}
