using System.Xml.Serialization;

namespace Jaltario.Payments
{
    /// <summary>
    /// Empty base type for all operation documents, so a caller can hold any of them through one
    /// reference. XmlSerializer does not pick up derived types from this base unless they are
    /// registered, for example with XmlInclude or extra types given to the serializer.
    /// </summary>
    public class SubDocument
    { }

    /// <summary>
    /// Terminal or merchant coordinates and address. Each part is kept as a Field exactly as
    /// received, so the latitude and longitude are not parsed into numbers here.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// XmlSerializer matches element names case-sensitively. This and the other element names
        /// must match the bank's XML exactly, or the field is left null.
        /// </summary>
        [XmlElement("latitude")]
        public Field Latitude;
        [XmlElement("longitude")]
        public Field Longitude;
        [XmlElement("address")]
        public Field Address;
    }

    /// <summary>
    /// For every document type, any element missing from the response leaves its field null.
    /// Unknown elements are skipped, so callers must null-check each Field before use.
    /// </summary>
    public class ExternalPaymentDocument : SubDocument
    {
        /// <summary>
        /// ИНН, ФЛ или наименование ЮЛ/ИП получателя
        /// </summary>
        [XmlElement("receiver")]
        public Receiver Receiver;
        /// <summary>
        /// Назначение платежа
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты отправителя
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Валюта операции
        /// </summary>
        [XmlElement("currency")]
        public Field Currency;
        /// <summary>
        /// Сумма в валюте операции
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Сумма в валюте счета списания
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма в валюте счета зачисления
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
        /// <summary>
        /// Логотип организации, куда перевести платеж (Base64-строка)
        /// </summary>
        [XmlElement("logotype")]
        public Field Logotype;

    }
    /// <summary>
    /// The fields Course and StandartCourse are mapped under their existing spellings. The element
    /// names, not the C# names, decide binding, so the C# names can change but the attribute
    /// strings must not.
    /// </summary>
    public class InternalPaymentBackDocument : SubDocument
    {
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Номер карты зачисления
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Сумма в валюте счета списания (без комиссии)
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма в валюте карты зачисления (без комиссии)
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Флаг: является ли операция конверсией. Значения: 0,1
        /// </summary>
        [XmlElement("course")]
        public Field Course;
        /// <summary>
        /// Курс списания валюты
        /// </summary>
        [XmlElement("standartCourse")]
        public Field StandartCourse;
        /// <summary>
        /// Доход банка в рублях
        /// </summary>
        [XmlElement("gain")]
        public Field Gain;
        /// <summary>
        /// Код операции
        /// </summary>
        [XmlElement("operationCode")]
        public Field OperationCode;
        /// <summary>
        /// Назначение платежа
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Сумма комиссии
        /// </summary>
        [XmlElement("commission")]
        public Field Commission;
    }
    /// <summary>
    /// ToResource may hold a card or account number, or a marker value described in its own
    /// comment. Compare it as text rather than parsing it as a number.
    /// </summary>
    public class TakingCashDocument : SubDocument
    {
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Номер карты/счета зачисления, «ACTIVE» - БС
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// (create!) Сумма в валюте карты выдачи (без комиссии)
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// (create!) Сумма в валюте счета списания  с комиссией
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// (create!) Сумма операции без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Валюта операции
        /// </summary>
        [XmlElement("currency")]
        public Field Currency;
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Дата операции по выдаче в АС карты
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Назначение
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
    /// <summary>
    /// Same shape as TakingMeansDocument, with ArrestDetails in place of Loan. Keep the two aligned
    /// if shared fields are added.
    /// </summary>
    public class ArrestMeansDocument : SubDocument
    {
        /// <summary>
        /// Информация для карты, не передается
        /// </summary>
        [XmlElement("arrestDetails")]
        public Field ArrestDetails;
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер списываемой карты
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата операции по выдаче в АС карты
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
    /// <summary>
    /// Loan arrives as the text "true" or "false" inside a Field. It is not deserialized into a
    /// bool here.
    /// </summary>
    public class TakingMeansDocument : SubDocument
    {
        /// <summary>
        /// "true" или "false" – признак перевода расходных обязательств
        /// </summary>
        [XmlElement("loan")]
        public Field Loan;
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер списываемой карты
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата операции по выдаче в АС карты
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
    /// <summary>
    /// Receiver holds the payer of the interest here, not a payee, even though the element is
    /// "receiver".
    /// </summary>
    public class PercentIncreaseDocument : SubDocument
    {
        /// <summary>
        /// Отправитель выплаты
        /// </summary>
        [XmlElement("receiver")]
        public Receiver Receiver;
        /// <summary>
        /// Сумма выплаты
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Описание получателя выплаты
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
    /// <summary>
    /// Amount, SellAmount and BuyAmount may be in different currencies. Only Currency says which
    /// currency Amount is in.
    /// </summary>
    public class OtherPaymentDocument : SubDocument
    {
        /// <summary>
        /// Реквизиты получателя платежа
        /// </summary>
        [XmlElement("receiver")]
        public Receiver Receiver;
        /// <summary>
        /// Описание операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Реквизиты платежа
        /// </summary>
        [XmlElement("paymentDetails")]
        public Field PaymentDetails;
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма в валюте операции
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Сумма с комиссией в валюте карты списания или счета вклада
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма в рублях
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Валюта операции (RUB по умолчанию)
        /// </summary>
        [XmlElement("currency")]
        public Field Currency;
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
    /// <summary>
    /// FromResource is reused here to carry the operation kind rather than a card or account
    /// number. Code that treats every FromResource as a card number must not apply that to this
    /// type.
    /// </summary>
    public class ExtDepositOperationDocument : SubDocument
    {
        /// <summary>
        /// Тип операции внесения\снятия 
        /// </summary>
        [XmlElement("fromResource")] // PutIn/PutOut
        public Field FromResource;
        /// <summary>
        /// Номер счета
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Сумма операции в валюте счета (create!)
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата проведения операции по вкладу в АС ЕПП
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
        /// <summary>
        /// Описание операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
    }
    /// <summary>
    /// The C# field is named Logo, but the element is "logotype", the same element that
    /// ExtternalPaymentDocument binds to a field named Logotype. Code that handles logos across
    /// document types has to use both field names.
    /// </summary>
    public class ExtCardCashInDocument : SubDocument
    {
        /// <summary>
        /// Логотип организации-получателя (Base64-строка)
        /// </summary>
        [XmlElement("logotype")]
        public Field Logo;
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты пополнения
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Сумма операции с учетом комиссий (create!)
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Сумма пополнения без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Сумма комиссий
        /// </summary>
        [XmlElement("commission")]
        public Field Commission;
        /// <summary>
        /// Дата проведения операции пополнения
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
        /// <summary>
        /// Информация о местоположении терминала
        /// </summary>
        [XmlElement("location")]
        public Location Location;
    }
    /// <summary>
    /// This is the debit counterpart of ExtCardCashInDocument. It uses FromResource and SellAmount
    /// where cash-in uses ToResource and BuyAmount. Amount and Commission are kept as separate
    /// fields.
    /// </summary>
    public class ExtCardCashOutDocument : SubDocument
    {
        /// <summary>
        /// Логотип организации-получателя (Base64-строка)
        /// </summary>
        [XmlElement("logotype")]
        public Field Logo;
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты выдачи
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма с учетом комиссии (create!)
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма выдачи без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Сумма комиссий
        /// </summary>
        [XmlElement("commission")]
        public Field Commission;
        /// <summary>
        /// Дата проведения операции снятия
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
        /// <summary>
        /// Информация о местоположении терминала
        /// </summary>
        [XmlElement("location")]
        public Location Location;
    }
    /// <summary>
    /// There are no commission or NFC fields on this type. Display code shared with other card
    /// documents must tolerate their absence.
    /// </summary>
    public class ExtCardLoanPaymentDocument : SubDocument
    {
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты отправителя
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата проведения операции в АС ПО
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
    }
    /// <summary>
    /// PaymentDetails carries the sender card identifier here. In ExtCardOtherOutDocument it
    /// carries the recipient's.
    /// </summary>
    public class ExtCardOtherInDocument : SubDocument
    {
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты пополнения
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Сумма операции с учетом комиссий (create!)    
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Сумма пополнения без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата проведения операции пополнения в АС ПО
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
        /// <summary>
        /// Идентификатор карты отправителя
        /// </summary>
        [XmlElement("paymentDetails")]
        public Field PaymentDetails;
    }
    /// <summary>
    /// Commission is kept apart from Amount. SellAmount is the total debited including commission.
    /// </summary>
    public class ExtCardOtherOutDocument : SubDocument
    {
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма списания с учетом комиссии (create!)
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма выдачи без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата проведения операции в АС ПО
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
        /// <summary>
        /// Идентификатор карты получателя
        /// </summary>
        [XmlElement("paymentDetails")]
        public Field PaymentDetails;
        /// <summary>
        /// Комиссия
        /// </summary>
        [XmlElement("commission")]
        public Field Commission;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
    /// <summary>
    /// Both SellAmount and BuyAmount are present because the two cards may differ in currency.
    /// </summary>
    public class ExtCardOwnTransferDocument : SubDocument
    {
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Номер карты зачисления 
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Сумма списания с учетом комиссии (create!)
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма зачисления  с учетом комиссии (create!)
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Сумма выдачи без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Сумма комиссий
        /// </summary>
        [XmlElement("commission")]
        public Field Commission;
        /// <summary>
        /// Дата проведения операции по карте перевода 
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
    }
    /// <summary>
    /// The merchant is read from "merchantPoint" into the same Receiver type that other documents
    /// read from "receiver". Code that shows a counterparty should check both MerchantPoint and
    /// Receiver, depending on the document type.
    /// </summary>
    public class ExtCardPaymentDocument : SubDocument
    {
        /// <summary>
        /// Логотип организации, куда перевести платеж (Base64-строка)
        /// </summary>
        [XmlElement("logotype")]
        public Field Logo;
        /// <summary>
        /// ИНН, ФЛ или наименование ЮЛ/ИП получателя, !не передается
        /// </summary>
        [XmlElement("merchantPoint")]
        public Receiver MerchantPoint;
        /// <summary>
        /// Номер списываемой карты
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма списания с учетом комиссии (create!)
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма платежа
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Сумма комиссий
        /// </summary>
        [XmlElement("commission")]
        public Field Commission;
        /// <summary>
        /// Дата проведения операции по выдаче в АС карты 
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
        /// <summary>
        /// Информация о местоположении ТСП
        /// </summary>
        [XmlElement("location")]
        public Location Location;
    }
    /// <summary>
    /// A refund credits the card, so it has ToResource and BuyAmount but no FromResource or
    /// SellAmount. The merchant is still read from "merchantPoint".
    /// </summary>
    public class ExtCardPaymentRefundDocument : SubDocument
    {
        /// <summary>
        /// Логотип организации, куда перевести платеж (Base64-строка)
        /// </summary>
        [XmlElement("logotype")]
        public Field Logo;
        /// <summary>
        /// ИНН, ФЛ или наименование ЮЛ/ИП возврата средств
        /// </summary>
        [XmlElement("merchantPoint")]
        public Receiver MerchantPoint;
        /// <summary>
        /// Номер карты пополнения
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Сумма операции с учетом комиссий (create!)
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Сумма возврата
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата проведения операции рефанда в АС
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
        /// <summary>
        /// Информация о местоположении терминала
        /// </summary>
        [XmlElement("location")]
        public Location Location;
    }
    /// <summary>
    /// FromResource identifies the sending card, which may belong to another bank. Treat it as an
    /// opaque identifier.
    /// </summary>
    public class ExtCardTransferInDocument : SubDocument
    {
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты пополнения
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Идентификатор карты отправителя
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма операции с учетом комиссий (create!)
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Сумма пополнения без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата проведения операции в АС ПО
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
    }
    /// <summary>
    /// Both ToResource and FromResource are card references. The direction is given by the type,
    /// not by which field is filled.
    /// </summary>
    public class ExtCardTransferOutDocument : SubDocument
    {
        /// <summary>
        /// Назначение операции
        /// </summary>
        [XmlElement("description")]
        public Field Description;
        /// <summary>
        /// Номер карты получателя
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма списания с учетом комиссии (create!)
        /// </summary>
        [XmlElement("sellAmount")]
        public Field SellAmount;
        /// <summary>
        /// Сумма выдачи без комиссии
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Сумма комиссий
        /// </summary>
        [XmlElement("commission")]
        public Field Commission;
        /// <summary>
        /// Дата проведения операции в АС ПО    
        /// </summary>
        [XmlElement("operationDate")]
        public Field OperationDate;
    }
    /// <summary>
    /// Like SalaryPayDocument, this type reads its description from "desc". Keep that element name
    /// when aligning it with other documents. MoneyBoxName is optional, so expect it to be null
    /// when the element is absent.
    /// </summary>
    public class MoneyBoxPaymentIncomeDocument : SubDocument
    {
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// Сумма 
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Наименование копилки (опция)
        /// </summary>
        [XmlElement("moneyBoxName")]
        public Field MoneyBoxName;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Описание документа
        /// </summary>
        [XmlElement("desc")]
        public Field Description;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
    /// <summary>
    /// The description here is read from the element "desc", not "description" as in most other
    /// documents. Renaming the attribute to match the others would leave Description null for these
    /// responses.
    /// </summary>
    public class SalaryPayDocument : SubDocument
    {
        /// <summary>
        /// Номер карты списания
        /// </summary>
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// Сумма 
        /// </summary>
        [XmlElement("amount")]
        public Field Amount;
        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlElement("documentDate")]
        public Field DocumentDate;
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        [XmlElement("transactionDate")]
        public Field TransactionDate;
        /// <summary>
        /// Описание документа
        /// </summary>
        [XmlElement("desc")]
        public Field Description;
        /// <summary>
        /// Признак того, является ли операция NFC операцией
        /// </summary>
        [XmlElement("nfc")]
        public Field Nfc;
    }
}
