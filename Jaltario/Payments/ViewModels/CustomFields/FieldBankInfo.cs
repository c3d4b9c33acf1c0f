/*
 * Groups the Bank, ReceiverBic, ReceiverCorAccount and Receiver field models under one editable
 * field. Only Bank affects this container: its setter copies Bank's Editable flag, and validation
 * looks at Bank alone, so errors in the other three fields are not reported here.
 */
using System.Collections.Generic;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.Services;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldBankInfo : FieldViewModel
    {
        private FieldViewModel _bank;
        private FieldViewModel _receiverBic;
        private FieldViewModel _receiverCorAccount;
        private FieldViewModel _receiver;

        public FieldBankInfo()
        {
            Visible = true;
            Editable = true;
        }

        /// <summary>
        /// Bank has to be assigned before validation, because InternalValidate calls Validate on it
        /// directly.
        /// </summary>
        public FieldViewModel Bank
        {
            get { return _bank; }
            set
            {
                if (Equals(_bank, value)) return;
                _bank = value;
                NotifyOfPropertyChange("Bank");
                // Editability follows the assigned bank field; this runs after the notification
                // and only when a different object is assigned.
                Editable = _bank.Editable;
            }
        }

        public FieldViewModel ReceiverBic
        {
            get { return _receiverBic; }
            set
            {
                if (Equals(_receiverBic, value)) return;
                _receiverBic = value;
                NotifyOfPropertyChange("ReceiverBic");
            }
        }

        public FieldViewModel ReceiverCorAccount
        {
            get { return _receiverCorAccount; }
            set
            {
                if (Equals(_receiverCorAccount, value)) return;
                _receiverCorAccount = value;
                NotifyOfPropertyChange("ReceiverCorAccount");
            }
        }

        public FieldViewModel Receiver
        {
            get { return _receiver; }
            set
            {
                if (Equals(_receiver, value)) return;
                _receiver = value;
                NotifyOfPropertyChange("Receiver");
            }
        }

        /// <summary>
        /// Валидация полей
        /// </summary>
        /// <returns>Возвращает список сообщений статуса валидации полей</returns>
        protected override List<IStatusMessage> InternalValidate(bool ignorFlags)
        {
            // ignorFlags is not used. The bank is always validated with true, and its messages are
            // the only result.
            var resultMsgs = new List<IStatusMessage>();
            //валидируем только банк
            resultMsgs.AddRange(_bank.Validate(true));
            return resultMsgs;
        }
    }
}
