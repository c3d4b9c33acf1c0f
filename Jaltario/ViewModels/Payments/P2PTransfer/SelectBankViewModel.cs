/*
 * Lets the user pick a bank for a ruble transfer in a popup. On activation the bank dictionary is
 * fetched through the transfer manager into BanksList. When a bank is chosen, its name, BIC and
 * correspondent account are copied into the fields of Parameter, and the popup then navigates
 * back. Parameter must be assigned before SelectBank runs, because that method writes straight
 * into its fields.
 */
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.ViewModels.Payments.P2PTransfer
{
    using System.Collections.ObjectModel;
    using Jaltario.Common.Models;
    using Jaltario.Core;
    using Jaltario.P2PTransfer;
    using Jaltario.Payments;

    public class SelectBankViewModel : PopupLoadingViewModel
    {
        private readonly IP2PTransferManager _p2pTransferManager;

		private ObservableCollection<BankDict> _banksList;
        public ObservableCollection<BankDict> BanksList
        {
            get
            {
                return _banksList;
            }
            set
            {
                if (_banksList == value)
                {
                    return;
                }

                _banksList = value;

                NotifyOfPropertyChange(() => BanksList);
            }
        }

		private FieldBankInfo _parameter;
        public FieldBankInfo Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                if (_parameter == value)
                {
                    return;
                }

                _parameter = value;

                NotifyOfPropertyChange(() => Parameter);
            }
        }

		private string _serchText;
        public string SerchText
        {
            get
            {
                return _serchText;
            }
            set
            {
                if (_serchText == value)
                {
                    return;
                }

                _serchText = value;

                NotifyOfPropertyChange(() => SerchText);
            }
        }

        public SelectBankViewModel(IP2PTransferManager p2pTransferManager)
        {
            _p2pTransferManager = p2pTransferManager;
        }

        protected override async void OnActivate()
        {
            base.OnActivate();

            // The list is requested again on every activation. If the task is canceled, the method
            // stops and BanksList keeps whatever it already held.
            var resultBanks = await AddTask(_p2pTransferManager.GetBanksDictionaryAsync());
            if (resultBanks.IsCanceled)
            {
                return;
            }

            var banks = resultBanks.Result;

            // A null result is ignored with no message, so the previous list, or null, stays bound
            // to the view.
            if (banks != null)
            {
                this.BanksList = new ObservableCollection<BankDict>(banks);
            }
        }

        /// <summary>
        /// Copies the chosen bank into the FieldBankInfo fields. selectedBank must be non-null, and
        /// so must Parameter and its Bank, ReceiverBic, ReceiverCorAccount and Receiver fields.
        /// </summary>
        public void SelectBank(BankDict selectedBank)
        {
            Parameter.Bank.Value = selectedBank.Name;
            Parameter.ReceiverBic.Value = selectedBank.Bic;
            Parameter.ReceiverCorAccount.Value = selectedBank.Account;

            // The receiver subtype is chosen by name substring, so any bank whose lower-cased name
            // contains "сбербанк" maps to JaltarioOfRussia and every other bank to IntraBank.
            RurPaymentReceiverSubType bankType = selectedBank.Name.ToLower().Contains("сбербанк")
                ? RurPaymentReceiverSubType.JaltarioOfRussia
                : RurPaymentReceiverSubType.IntraBank;

            // The enum name is stored as text, so the field receives, for example, "IntraBank" for
            // every bank that fails the name test above.
            Parameter.Receiver.Value = bankType.ToString();

            NavigationService.SafeGoBack(this);
        }
    }
}
