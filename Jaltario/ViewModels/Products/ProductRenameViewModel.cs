/*
 * Dialog view model that renames one product (card, deposit, loan or account). On activation it
 * fills the header, placeholder and starting name from Product, so Product must be assigned before
 * the dialog is activated. Save trims and checks the name and shows a status message if the check
 * fails. Otherwise it runs the rename call through the loading base's AddTask. On success it
 * records statistics, sends an analytics event, updates the product's local name and closes the
 * window. Cancel and the back button close without saving.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Components;
using Jaltario.GeneralGroups;
using Jaltario.SaveFile;
using Jaltario.ViewModels.UserMessages;
using LocalizeStrings = Jaltario.Common.Utils.LocalizeStrings;
using Helpers = Jaltario.Common.Utils.Helpers;

namespace Jaltario.ViewModels.Products
{
    public class ProductRenameViewModel : LoadingDialogViewModelBase
    {
        #region Private and protected fields

        private readonly IProductDetailsManager _detailsManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IWindowManager _windowManager;
        private readonly IGeneralGroupsStatisticsManager _generalGroupsStatisticsManager;

        /// <summary>
        /// Backing field for NewProductName; Save writes it directly, bypassing the setter, so that
        /// path raises its own change notifications.
        /// </summary>
        private string _productName = string.Empty;

        #endregion

        #region Public and private properties

        private IProduct _product;

        /// <summary>
        /// Read without a null check in OnActivate and Save, so it has to be set before activation.
        /// </summary>
        public IProduct Product
        {
            get { return _product; }
            set
            {
                if (Equals(_product, value))
                    return;
                _product = value;
                NotifyOfPropertyChange("Product");
            }
        }

        private string _header;

        public string Header
        {
            get { return _header; }
            set
            {
                if (string.Equals(_header, value))
                    return;
                _header = value;
                NotifyOfPropertyChange("Header");
            }
        }

        private string _inputPlaceholder;

        public string InputPlaceholder
        {
            get { return _inputPlaceholder; }
            set
            {
                if (string.Equals(_inputPlaceholder, value))
                    return;
                _inputPlaceholder = value;
                NotifyOfPropertyChange("InputPlaceholder");
            }
        }

        public string NewProductName
        {
            get { return _productName; }
            set
            {
                if (string.Equals(_productName, value))
                    return;
                _productName = value;
                // IsSaveButtonEnable is computed from the name, so the view is told to re-read it
                // whenever the name changes.
                NotifyOfPropertyChange("IsSaveButtonEnable");
                NotifyOfPropertyChange("NewProductName");
            }
        }

        public bool IsSaveButtonEnable
        {
            // True only if the name has a non-whitespace character: "  " trims to empty and gives
            // false, and null is handled by ?. before the trim.
            get { return !string.IsNullOrEmpty(NewProductName?.Trim()); }
        }

        #endregion

        #region Constructors and destructors

        public ProductRenameViewModel(IProductDetailsManager detailsManager, IStatusMessageService statusMessageService,
            IWindowManager windowManager, IGeneralGroupsStatisticsManager generalGroupsStatisticsManager)
        {
            _detailsManager = detailsManager;
            _statusMessageService = statusMessageService;
            _windowManager = windowManager;
            _generalGroupsStatisticsManager = generalGroupsStatisticsManager;
        }

        #endregion

        #region Protected and private methods

        protected override void OnActivate()
        {
            base.OnActivate();
            SetupTexts(Product.ProductType);
        }

        private void SetupTexts(ProductType type)
        {
            // Generic texts are set first so that product types outside the switch keep them. The
            // name box also starts with the product's current name.
            Header = LocalizeStrings.Get("Переименовать");
            InputPlaceholder = LocalizeStrings.Get("Имя");
            NewProductName = Product.Name;

            switch (type)
            {
                case ProductType.Card:
                    Header = LocalizeStrings.Get("Переименовать карту");
                    InputPlaceholder = LocalizeStrings.Get("Имя карты");
                    return;
                case ProductType.Deposit:
                    Header = LocalizeStrings.Get("Переименовать вклад");
                    InputPlaceholder = LocalizeStrings.Get("Имя вклада");
                    return;
                case ProductType.Loan:
                    Header = LocalizeStrings.Get("Переименовать кредит");
                    InputPlaceholder = LocalizeStrings.Get("Имя кредита");
                    return;
                case ProductType.Account:
                    Header = LocalizeStrings.Get("Переименовать счет");
                    InputPlaceholder = LocalizeStrings.Get("Имя счета");
                    return;
                default:
                    return;
            }
        }


        public async Task Save()
        {
            // Written to the field rather than the property, so the view is not told about the
            // trimmed value until the notifications on the failure path.
            _productName = NewProductName.Trim();
            // The name is passed by ref and may be rewritten by the check. A non-null result is
            // the message to show, and the save stops.
            var checkResult = Helpers.CheckUnavailableSymbols(ref _productName, InputPlaceholder);
            if (checkResult != null)
            {
                _statusMessageService.SetDataToShow(checkResult);
                // The field was changed without notification, so both properties are refreshed to
                // show the adjusted name and the matching button state.
                NotifyOfPropertyChange("IsSaveButtonEnable");
                NotifyOfPropertyChange("NewProductName");
                return;
            }

            var result = await AddTask(_detailsManager.EditProductName(Product.ProductType,
                Product.Id, _productName));

            // A cancelled call, or a false result below, leaves the dialog open and the product
            // unchanged.
            if (result.IsCanceled)
                return;

            if (result.Result)
            {
                // The as cast passes null when Product does not implement IStatisticItem.
                _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.Edit, Product as IStatisticItem);
                AnalyticsManager.SendEvent($"{Product.ProductType.ToAnalyticsString()} Renamed");
                // The local name is updated only after the rename call reports success, then the
                // dialog closes.
                Product.Name = _productName;
                _windowManager.Close(this);
            }
        }

        #endregion

        #region Public Methods

        public override void Handle(BackPressedMessage message)
        {
            base.Handle(message);
            // The back press is marked handled so it goes no further, then it closes the dialog
            // the same way Cancel does.
            message.Args.Handled = true;
            Cancel();
        }

        public void Cancel()
        {
            _windowManager.Close(this);
        }

        #endregion
    }
}
