/*
 * Models one plastic card as received in XML, with change-notifying properties for its raw fields
 * and read-only properties that derive display values from them. The product id, typed name,
 * masked number, type and state labels and image path are computed on first read and stored in
 * private fields. Setters of raw fields announce the names of the derived properties that depend
 * on them. State's setter also clears its label cache, so StateString is rebuilt after a state
 * change. Localized labels come from LocalizeStrings.Get, and the product and statistics identity
 * is built from Id.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;
using Jaltario.GeneralGroups;
using Jaltario.TemplatePayment;
using Jaltario.Common.Utils;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Пластиковая карта
    /// </summary>
    public class Card : ModelBase, IProduct, IArrestedProduct, IStatisticItem
    {
        private string _id;
        /// <summary>
        /// Идентификатор карты
        /// </summary>
        /// <example>
        /// <![CDATA[<id>cards-123867052302296520</id>]]>
        /// </example>
        [XmlElement("id")]
        public string Id {
            get { return _id; }
            set
            {
                // Id feeds ProductId and StatisticId, hence their notifications alongside its own.
                if (string.Equals(_id, value)) return;
                _id = value;
                NotifyOfPropertyChange("ProductId");
                NotifyOfPropertyChange("StatisticId");
                NotifyOfPropertyChange("Id");
            }
        }

        private string _name;
        /// <summary>
        /// Название карты
        /// </summary>
        /// <example>
        /// <![CDATA[<name>VISA Classic</name>]]>
        /// </example>
        [XmlElement("name")]
        public string Name {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value)) return;
                _name = value;
                NotifyOfPropertyChange("Name");
            }
        }

        private string _smsName;
        /// <summary>
        /// Имя карты в ответе SMS-запроса
        /// </summary>
        /// <example>
        /// <![CDATA[<name>Visa Classic</name>]]>
        /// </example>
        [XmlElement("smsName")]
        public string SmsName
        {
            get { return _smsName; }
            set
            {
                if (string.Equals(_smsName, value)) return;
                _smsName = value;
                NotifyOfPropertyChange("SmsName");
            }
        }

        private string _description;
        /// <summary>
        /// Тип пластиковой карты
        /// </summary>
        /// <example>
        /// <![CDATA[<description>VisaClassic</description>]]>
        /// </example>
        [XmlElement("description")]
        public string Description {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value)) return;
                _description = value;
                // Description drives both CardTypedName and ImageUrl, so both are announced with
                // it.
                NotifyOfPropertyChange("CardTypedName");
                NotifyOfPropertyChange("ImageUrl");
                NotifyOfPropertyChange("Description");
            }
        }

        private string _number;
        /// <summary>
        /// Номер карты
        /// </summary>
        /// <example>
        /// <![CDATA[<number>**** 5392</number>]]>
        /// </example>
        [XmlElement("number")]
        public string NumberNative
        {
            get { return _number; }
            set
            {
                if (string.Equals(_number, value)) return;
                _number = value;
                // The masked number and the image path are both derived from this raw number, so
                // they are announced when it changes.
                NotifyOfPropertyChange("NumberCardFilter");
                NotifyOfPropertyChange("ImageUrl");
                NotifyOfPropertyChange("NumberNative");
            }
        }

        private bool _isMain;
        /// <summary>
        /// Является ли карта главной
        /// </summary>
        /// <example>
        /// <![CDATA[<isMain>false</isMain>]]>
        /// </example>
        [XmlElement("isMain")]
        public bool IsMain {
            get { return _isMain; }
            set
            {
                if (_isMain == value) return;
                _isMain = value;
                // IsMainString chooses its label from this flag.
                NotifyOfPropertyChange("IsMainString");
                NotifyOfPropertyChange("IsMain");
            }
        }

        private EnumHolder<CardType> _type;
        /// <summary>
        /// Тип карты
        /// </summary>
        /// <example>
        /// <![CDATA[<type>credit</type>]]>
        /// </example>
        [XmlElement("type")]
        public EnumHolder<CardType> Type {
            get { return _type;}
            set
            {
                if (Equals(_type, value)) return;
                _type = value;
                // Both type labels read Type. TypeString also depends on AdditionalCardType, whose
                // setter announces it as well.
                NotifyOfPropertyChange("UpperTypeString");
                NotifyOfPropertyChange("TypeString");
                NotifyOfPropertyChange("Type");
            }
        }

        private Money _balance;
        /// <summary>
        /// Доступный баланс
        /// </summary>
        /// <example>
        /// <![CDATA[<availableLimit><value>934.24</value><currency>RUB</currency></availableLimit>]]>
        /// </example>
        [XmlElement("availableLimit")]
        public Money Balance
        {
            get { return _balance; }
            set
            {
                // The property is bound to the availableLimit element, not to an element named
                // balance. As the example shows, it carries a value and currency pair.
                if (Equals(_balance, value)) return;
                _balance = value;
                NotifyOfPropertyChange("Balance");
            }
        }

        private EnumHolder<CardState> _state;
        /// <summary>
        /// Состояние карты
        /// </summary>
        /// <example>
        /// <![CDATA[<state>active</state>]]>
        /// </example>
        [XmlElement("state")]
        public EnumHolder<CardState> State {
            get { return _state; }
            set
            {
                if (Equals(_state, value)) return;
                _state = value;
                // Dropping the cached label forces StateString to look up the text for the new
                // state on its next read.
                _stateString = null;
                NotifyOfPropertyChange("StateString");
                NotifyOfPropertyChange("State");
            }
        }

        private  SmsTemplate[] _templates;
        /// <summary>
        /// Шаблоны
        /// </summary>
        /// <example>
        /// <![CDATA[<templates><template><templateType>balance</templateType><header>1979</header><description><![CDATA[Баланс 1979]]></description></template></templates>]]>
        /// </example>
        [XmlArray("templates")]
        [XmlArrayItem("template", typeof(SmsTemplate))]
        public SmsTemplate[] Templates
        {
            get { return _templates; }
            set
            {
                // Arrays have no value equality, so a new array with the same templates still
                // counts as a change; only re-assigning the same array is skipped.
                if (Equals(_templates, value)) return;
                _templates = value;
                NotifyOfPropertyChange("Templates");
            }
        }

        private string _cardAccount;
        /// <summary>
        /// Привязанный карте счет
        /// </summary>
        [XmlElement("cardAccount")]
        public string CardAccount
        {
            get { return _cardAccount; }
            set
            {
                if (string.Equals(_cardAccount, value)) return;
                _cardAccount = value;
                NotifyOfPropertyChange("CardAccount");
            }
        }

        private EnumHolder<AdditionalCardType> _additionalCardType;
        /// <summary>
        /// Тип дополнительной карты
        /// </summary>
        /// <example>
        /// <![CDATA[<additionalCardType>none</additionalCardType>]]>
        /// </example>
        [XmlElement("additionalCardType")]
        public EnumHolder<AdditionalCardType> AdditionalCardType
        {
            get { return _additionalCardType; }
            set
            {
                if (Equals(_additionalCardType, value)) return;
                _additionalCardType = value;
                NotifyOfPropertyChange("TypeString");
                NotifyOfPropertyChange("AdditionalCardType");
            }
        }

        private string _mainCardId;
        /// <summary>
        /// Внутренний идентификатор карты
        /// </summary>
        /// <example>
        /// <![CDATA[<mainCardId/>]]>
        /// </example>
        [XmlElement("mainCardId")]
        public string MainCardId
        {
            get { return _mainCardId; }
            set
            {
                if (string.Equals(_mainCardId, value)) return;
                _mainCardId = value;
                NotifyOfPropertyChange("MainCardId");
            }
        }

        private VirtualCard _virtualCard;
        /// <summary>
        /// Код внешней системы
        /// </summary>
        [XmlElement("virtualCard")]
        public VirtualCard VirtualCard
        {
            get { return _virtualCard; }
            set
            {
                if (Equals(_virtualCard, value)) return;
                _virtualCard = value;
                NotifyOfPropertyChange("VirtualCard");
            }
        }

        private string _statusWay4;
        /// <summary>
        /// Состояние карточки в системе ПЦ
        /// </summary>
        /// <example>
        /// <![CDATA[<statusWay4>12</statusWay4>]]>
        /// </example>
        [XmlElement("statusWay4")]
        public string StatusWay4
        {
            get { return _statusWay4; }
            set
            {
                // Kept as raw text from the XML; nothing in this class interprets the status code.
                if (string.Equals(_statusWay4, value)) return;
                _statusWay4 = value;
                NotifyOfPropertyChange("StatusWay4");
            }
        }

        private BoolHolder _arrested;
        /// <summary>
        /// Признак наложенного ограничения на операции списания со счета
        /// </summary>
        /// <example>
        /// <![CDATA[<arrested>false</arrested>]]>
        /// </example>
        [XmlElement("arrested")]
        public BoolHolder Arrested
        {
            get { return _arrested; }
            set
            {
                if (Equals(_arrested, value)) return;
                _arrested = value;
                NotifyOfPropertyChange("Arrested");
            }
        }

        /// <summary>
        /// Explicit interface implementation: it is reachable only through an IArrestedProduct
        /// reference, and as a non-public member of Card it is not mapped by XmlSerializer.
        /// </summary>
        Money IArrestedProduct.AvailCash
        {
            get { return _availCash; }
            set
            {
                if (Equals(_availCash, value)) return;
                _availCash = value;
                // The notification uses the interface-qualified name because the property has no
                // plain public name on Card.
                NotifyOfPropertyChange("Jaltario.Common.Models.IArrestedProduct.AvailCash");
            }
        }

        private Money _availCash;


        private string _productId;

        public string ProductId
        {
            // Built on first read as "card:" followed by Id and then kept. For Id
            // "cards-123867052302296520" this gives "card:cards-123867052302296520"; if read while
            // Id is null, the concatenation yields just "card:".
            get { return _productId ?? (_productId = "card:" + Id); }
        }

        public ProductType ProductType
        {
            get { return Jaltario.Common.Models.ProductType.cards; }
        }

        /// <summary>
        /// Statistics identify the card by the same key as the product list.
        /// </summary>
        public string StatisticId { get { return ProductId; } }


        private CardName _cardTypedName;
        /// <summary>
        /// Строго типизированное имя карты
        /// </summary>
        public CardName CardTypedName
        {
            get
            {
                // CardName.none means not parsed yet.
                if(_cardTypedName != CardName.none) return _cardTypedName;
                // Enum.TryParse is case-sensitive here and also accepts numeric text. A null,
                // empty or unmatched description leaves the default value, which is replaced by
                // Other so later reads return it without parsing again.
                if (!Enum.TryParse(Description, out _cardTypedName))
                    _cardTypedName = CardName.Other;
                return _cardTypedName;
            }
        }

        private bool _isAdditionalCard;
        /// <summary>
        /// Has no XmlElement attribute, so XmlSerializer maps it under its own name,
        /// IsAdditionalCard.
        /// </summary>
        public bool IsAdditionalCard
        {
            get { return _isAdditionalCard; }
            set
            {
                if (_isAdditionalCard == value) return;
                _isAdditionalCard = value;
                NotifyOfPropertyChange("IsAdditionalCard");
            }
        }

        private string _numberCardFilter;
        public string NumberCardFilter
        {
            get
            {
                // An empty string is cached too, so null alone marks the value as not yet
                // computed.
                if (_numberCardFilter != null) return _numberCardFilter;
                if (string.IsNullOrEmpty(NumberNative))
                {
                    _numberCardFilter = string.Empty;
                }
                else if (NumberNative.Length > 10)
                {
                    // Keeps the last 10 characters: for "**** **** **** 1234" that is " ****
                    // 1234". Removing spaces gives "****1234", and re-spacing the mask gives "****
                    // 1234".
                    string temp = NumberNative.Substring(NumberNative.Length - 10, 10);
                    //после первого накопления номер карты будет в формате "**** **** **** 1234"
                    temp = temp.Replace(" ", string.Empty);
                    temp = temp.Replace("****", "**** ");

                    _numberCardFilter = temp;
                }
                else
                {
                    // Numbers of up to 10 characters, such as "**** 5392", are used unchanged.
                    _numberCardFilter = NumberNative;
                }
                return _numberCardFilter;
            }
        }

        private string _isMainString;
        public string IsMainString
        {
            get
            {
                if (_isMainString != null) return _isMainString;

                // The key passed to LocalizeStrings.Get picks the main-card or the additional-card
                // label. The result is stored and returned on later reads.
                _isMainString = LocalizeStrings.Get(IsMain ? "Основная" : "Доп карта тчк");
                return _isMainString;
            }
        }

        private string _upperTypeString;
        public string UpperTypeString
        {
            get
            {
                if (_upperTypeString != null) return _upperTypeString;
                
                // Reads Type.Value, so Type must be set before this is read. Card types other than
                // the three listed give an empty string, which is cached like any label.
                switch (Type.Value)
                {
                    case Jaltario.Common.Models.CardType.credit:
                        _upperTypeString = LocalizeStrings.Get("Кредитная");
                        break;
                    case Jaltario.Common.Models.CardType.debit:
                        _upperTypeString = LocalizeStrings.Get("Дебетовая");
                        break;
                    case Jaltario.Common.Models.CardType.overdraft:
                        _upperTypeString = LocalizeStrings.Get("Овердрафтная");
                        break;
                    default:
                        _upperTypeString = string.Empty;
                        break;
                }
                return _upperTypeString;
            }
        }

        private string _typeString;
        public string TypeString
        {
            get
            {
                if (_typeString != null) return _typeString;

                // The credit type wins over the additional-card type, so a credit additional card
                // shows only the credit label. Type and AdditionalCardType must both be set.
                if (Type.Value == Jaltario.Common.Models.CardType.credit) 
                {
                    _typeString = LocalizeStrings.Get("Кредитная");
                }
                else if (AdditionalCardType.Value != Jaltario.Common.Models.AdditionalCardType.none) 
                {
                    _typeString = LocalizeStrings.Get("Доп. карта");
                } 
                else 
                {
                    _typeString = string.Empty;
                }
                return _typeString;
            }
        }

        private string _stateString;
        /// <summary>
        /// Возвращает локализованное состояние карты, используется при отображение пользователям
        /// </summary>
        public string StateString
        {
            get
            {
                // Looked up once per state and kept. State must be set before this is read.
                if (_stateString != null) return _stateString;
                
                switch (State.Value)
                {
                    case CardState.active: _stateString = LocalizeStrings.Get("Активная");
                                           break;
                    case CardState.closed: _stateString = LocalizeStrings.Get("Закрытая");
                                           break;
                    case CardState.replenishment: _stateString = LocalizeStrings.Get("Запрошен перевыпуск");
                                                  break;
                    case CardState.ordered: _stateString = LocalizeStrings.Get("Карточка заказана в ПЦ");
                                            break;
                    case CardState.delivery: _stateString = LocalizeStrings.Get("Подлежит выдаче");
                                             break;
                    case CardState.blocked: _stateString = LocalizeStrings.Get("Заблокирована");
                                            break;
                    case CardState.changing: _stateString = LocalizeStrings.Get("Изменение параметров карты в ПЦ");
                                             break;
                    // none and unknown share the unknown label, and any value not listed yields an
                    // empty string.
                    case CardState.none:
                    case CardState.unknown: _stateString = LocalizeStrings.Get("Неизвестно");
                                            break;
                    default: _stateString = "";
                                            break;
                }

                return _stateString;
            }
        }

        private string _imageUrl;
        /// <summary>
        /// Возвращает путь к картинке в зависимости от типа и номера карты
        /// </summary>
        public string ImageUrl
        {
            get
            {
                // ImageUrlHelper.ImageForCard picks the path from Description and NumberNative. A
                // non-null result is stored; a null result is recomputed on the next read.
                if (_imageUrl == null)
                     _imageUrl = ImageUrlHelper.ImageForCard(Description, NumberNative);
                return _imageUrl;
            }
        }

        private bool _isDelivery;
        /// <summary>
        /// Has no XmlElement attribute, so XmlSerializer maps it under its own name, IsDelivery.
        /// </summary>
        public bool IsDelivery
        {
            get
            {
                return _isDelivery;
            }
            set
            {
                if(_isDelivery == value) return;
                _isDelivery = value;
                NotifyOfPropertyChange("IsDelivery");
            }
        }
    }
}
