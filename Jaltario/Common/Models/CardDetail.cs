/*
 * Holds the extended details of one card as XML-bound properties. Each setter stores a value and
 * raises a change notification only when the value differs. Balance is a read-only alias of
 * AvailableCashLimit, so that setter also announces Balance. Having no setter, Balance is not
 * mapped by XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;
using Jaltario.Common.Utils;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Расширенная информация о топовых продуктах, отправляемая на устройство в виде XML
    /// </summary>
    public class CardDetail : ModelBase
    {
        private CreditType _creditType;
        /// <summary>
        /// Тип кредитки
        /// </summary>
        [XmlElement("creditType")]
        public CreditType CreditType
        {
            get { return _creditType; }
            set
            {
                // Uses object.Equals, so the skip on an unchanged value depends on how CreditType
                // defines equality.
                if (Equals(_creditType, value)) return;
                _creditType = value;
                NotifyOfPropertyChange("CreditType");
            }
        }

        private string _holderName;
        /// <summary>
        /// Имя держателя
        /// </summary>
        [XmlElement("holderName")]
        public string HolderName
        {
            get { return _holderName; }
            set
            {
                // The static string.Equals is ordinal and treats two nulls as equal, so only a
                // real change in text, including letter case, notifies.
                if (string.Equals(_holderName, value)) return;
                _holderName = value;
                NotifyOfPropertyChange("HolderName");
            }
        }

        private Money _availableCashLimit;
        /// <summary>
        /// Доступные наличные средства
        /// </summary>
        [XmlElement("availableCashLimit")]
        public Money AvailableCashLimit {
            get { return _availableCashLimit; }
            set
            {
                // A new Money instance counts as unchanged only if Money overrides Equals to
                // compare contents.
                if (Equals(_availableCashLimit, value)) return;
                _availableCashLimit = value;
                // Balance returns this value, so views bound to Balance are told to refresh as
                // well.
                NotifyOfPropertyChange("Balance");
                NotifyOfPropertyChange("AvailableCashLimit");
            }
        }

        private Money _purchaseLimit;
        /// <summary>
        /// Лимит на покупку
        /// </summary>
        [XmlElement("purchaseLimit")]
        public Money PurchaseLimit
        {
            get { return _purchaseLimit; }
            set
            {
                if (Equals(_purchaseLimit, value)) return;
                _purchaseLimit = value;
                NotifyOfPropertyChange("PurchaseLimit");
            }
        }

        private string _officeName;
        /// <summary>
        /// Название банка
        /// </summary>
        [XmlElement("officeName")]
        public string OfficeName
        {
            get { return _officeName; }
            set
            {
                if (string.Equals(_officeName, value)) return;
                _officeName = value;
                NotifyOfPropertyChange("OfficeName");
            }
        }

        private string _accountNumber;
        /// <summary>
        /// Номер счета карты
        /// </summary>
        [XmlElement("accountNumber")]
        public string AccountNumber {
            get { return _accountNumber; }
            set
            {
                if (string.Equals(_accountNumber, value)) return;
                _accountNumber = value;
                NotifyOfPropertyChange("AccountNumber");
            }
        }

        private VirtualCard _virtualCard;
        /// <summary>
        /// Виртуальная карта
        /// </summary>
        [XmlElement("virtualCard")]
        public VirtualCard VirtualCard {
            get { return _virtualCard; }
            set
            {
                // Compared with object.Equals, so a fresh VirtualCard instance notifies unless
                // that type compares contents.
                if (Equals(_virtualCard, value)) return;
                _virtualCard = value;
                NotifyOfPropertyChange("VirtualCard");
            }
        }

        private string _expireDate;
        /// <summary>
        /// Конечная дата окончания жизни карты
        /// </summary>
        [XmlElement("expireDate")]
        public string ExpireDate
        {
            get { return _expireDate; }
            set
            {
                // The expiry is kept as raw text from the XML; no date parsing happens here, so
                // its format is whatever the document carries.
                if (string.Equals(_expireDate, value)) return;
                _expireDate = value;
                NotifyOfPropertyChange("ExpireDate");
            }
        }

        /// <summary>
        /// Возвращает баланс карты
        /// </summary>
        public Money Balance
        {
            // Returns the same reference as AvailableCashLimit, null while that is unset; Balance
            // has no field or setter of its own.
            get { return AvailableCashLimit; }
        }
    }
}
