/*
 * Defines the XML shapes of payment-related server replies and the bank-detail model. Each
 * *Response class is a root 'response' element deriving from EmptyResponse and wraps one list or
 * single value, while the item classes derive from ModelBase and call NotifyOfPropertyChange from
 * their setters. XmlSerializer fills those properties through the same setters while reading a
 * reply. ProductBankDetails also derives a spaced display form of the account number and caches it
 * until Account changes.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.Payments
{
  public class ProductBankDetails : ModelBase
  {
      /// <summary>
      /// Backing fields, each written only through its property setter so that change notification
      /// stays in step with the stored value.
      /// </summary>
      private string _owner_;
      private string _account_;
      private string _bankName_;
      private string _bic_;
      private string _corrAccount_;
      private string _inn_;
      private string _kpp_;
      private string _okpo_;
      private string _ogrn_;
      private string _caAdress_;
      private string _tbAdress_;
      private string _vspAdress_;
      private string _accountTitle;
      /// <summary>
      /// Cache for AccountFormated; null means not yet computed, and the Account setter resets it.
      /// </summary>
      private string _accountFormated = null;

      [XmlElement("owner")]
      public string Owner
      {
          get { return _owner_; }
          set
          {
              // Static string.Equals is an ordinal, case-sensitive comparison that also treats two
              // nulls as equal, so assigning the current value raises no notification; every
              // setter in this file follows this pattern.
              if (string.Equals(_owner_, value))
                  return;
              _owner_ = value;
              NotifyOfPropertyChange(() => Owner);
          }
      }

      [XmlElement("account")]
      public string Account
      {
          get { return _account_; }
          set
          {
              if (string.Equals(_account_, value))
                  return;
              _account_ = value;
              // The cache is cleared before notifying, so a listener that re-reads AccountFormated
              // on the notification gets a value built from the new number.
              _accountFormated = null;
              NotifyOfPropertyChange(() => AccountFormated);
              NotifyOfPropertyChange(() => Account);
          }
      }

      [XmlElement("bankName")]
      public string BankName
      {
          get { return _bankName_; }
          set
          {
              if (string.Equals(_bankName_, value))
                  return;
              _bankName_ = value;
              NotifyOfPropertyChange(() => BankName);
          }
      }

      [XmlElement("bic")]
      public string Bic
      {
          get { return _bic_; }
          set
          {
              if (string.Equals(_bic_, value))
                  return;
              _bic_ = value;
              NotifyOfPropertyChange(() => Bic);
          }
      }

      [XmlElement("corrAccount")]
      public string CorrAccount
      {
          get { return _corrAccount_; }
          set
          {
              if (string.Equals(_corrAccount_, value))
                  return;
              _corrAccount_ = value;
              NotifyOfPropertyChange(() => CorrAccount);
          }
      }

      [XmlElement("inn")]
      public string Inn
      {
          get { return _inn_; }
          set
          {
              if (string.Equals(_inn_, value))
                  return;
              _inn_ = value;
              NotifyOfPropertyChange(() => Inn);
          }
      }

      [XmlElement("kpp")]
      public string Kpp
      {
          get { return _kpp_; }
          set
          {
              if (string.Equals(_kpp_, value))
                  return;
              _kpp_ = value;
              NotifyOfPropertyChange(() => Kpp);
          }
      }

      [XmlElement("okpo")]
      public string Okpo
      {
          get { return _okpo_; }
          set
          {
              if (string.Equals(_okpo_, value))
                  return;
              _okpo_ = value;
              NotifyOfPropertyChange(() => Okpo);
          }
      }

      [XmlElement("ogrn")]
      public string Ogrn
      {
          get { return _ogrn_; }
          set
          {
              if (string.Equals(_ogrn_, value))
                  return;
              _ogrn_ = value;
              NotifyOfPropertyChange(() => Ogrn);
          }
      }

      [XmlElement("caAddress")]
      public string CaAddress
      {
          get { return _caAdress_; }
          set
          {
              if (string.Equals(_caAdress_, value))
                  return;
              _caAdress_ = value;
              NotifyOfPropertyChange(() => CaAddress);
          }
      }

      [XmlElement("tbAddress")]
      public string TbAddress
      {
          get { return _tbAdress_; }
          set
          {
              if (string.Equals(_tbAdress_, value))
                  return;
              _tbAdress_ = value;
              NotifyOfPropertyChange(() => TbAddress);
          }
      }

      [XmlElement("vspAddress")]
      public string VspAddress
      {
          get { return _vspAdress_; }
          set
          {
              if (string.Equals(_vspAdress_, value))
                  return;
              _vspAdress_ = value;
              NotifyOfPropertyChange(() => VspAddress);
          }
      }
      /// <summary>
      /// Has no XmlElement attribute, so XmlSerializer maps it under its own property name.
      /// </summary>
      public string AccountTitle
      {
          get { return _accountTitle; }
          set
          {
              if (string.Equals(_accountTitle, value))
                  return;
              _accountTitle = value;
              NotifyOfPropertyChange(() => AccountTitle);
          }
      }
      /// <summary>
      /// Read-only, so XmlSerializer does not write it; its value is derived only from Account.
      /// </summary>
      public string AccountFormated
      {
          get
          {
              // Spaces are inserted one after another, each index counted in the already spaced
              // string: 12345678901234567890 becomes 123 45 678 9 01234567890. Ten characters is
              // the shortest input for which every Insert index stays in range.
              if (_accountFormated == null)
              {
                  // Null, empty or shorter numbers are returned unchanged; a null Account leaves
                  // the cache null, so this check runs again on the next read.
                  if (string.IsNullOrEmpty(Account) || Account.Length < 10)
                      _accountFormated = Account;
                  else
                      _accountFormated = Account?.Insert(3, " ").Insert(6, " ").Insert(10, " ").Insert(12, " ");
              }
              return _accountFormated;
          }
      }
  }

  /// <summary>
  /// Each 'bank' child of 'banksList' is deserialized as a BankDict.
  /// </summary>
  [XmlRoot("response")]
  public class BanksDictionaryResponse : EmptyResponse
  {
      [XmlArray("banksList")]
      [XmlArrayItem("bank", typeof(BankDict))]
      public BankDict[] BanksList;
  }

  /// <summary>
  /// Bank dictionary entry that, besides its XML fields, supplies a string for scanning through
  /// IScannableModel.
  /// </summary>
  public class BankDict : ModelBase, IScannableModel
  {
      private string _bic_;
      private string _name_;
      private string _account_;

      [XmlElement("bic")]
      public string Bic
      {
          get { return _bic_; }
          set
          {
              if(string.Equals(_bic_,value)) return;
              _bic_ = value;
              NotifyOfPropertyChange(()=>Bic);
          }
      }

      [XmlElement("name")]
      public string Name
      {
          get { return _name_; }
          set
          {
              if(string.Equals(_name_,value)) return;
              _name_ = value;
              NotifyOfPropertyChange(()=>Name);
          }
      }
      
      [XmlElement("account")]
      public string Account
      {
          get { return _account_; }
          set
          {
              if(string.Equals(_account_,value)) return;
              _account_ = value;
              NotifyOfPropertyChange(()=>Account);
          }
      }

      /*
       * Возвращает строку для Qr - в формате ИмяБанка#БИК
       */
      public string GetScannableValue()
      {
          // Concatenation turns a null Name or Bic into an empty part, so the result always
          // contains the separator: Name 'Bank' and Bic '123' give 'Bank#123'.
          return  Name + "#" + Bic;
      }
  }

  /// <summary>
  /// Operation code dictionary read from 'operation' items inside 'operationsList'.
  /// </summary>
  [XmlRoot("response")]
  public class OperationCodesResponse : EmptyResponse
  {
      [XmlArray("operationsList")]
      [XmlArrayItem("operation", typeof(OperationDict))]
      public OperationDict[] OperationsList;
  }

  /// <summary>
  /// Code and name pair; like every item class here, its setters skip notification when the value
  /// is unchanged.
  /// </summary>
  public class OperationDict : ModelBase
  {
      private string _code_;
      private string _name_;

      [XmlElement("code")]
      public string Code
      {
          get { return _code_; }
          set
          {
              if (string.Equals(_code_, value)) return;
              _code_ = value;
              NotifyOfPropertyChange(() => Code);
          }
      }

      [XmlElement("name")]
      public string Name
      {
          get { return _name_; }
          set
          {
              if (string.Equals(_name_, value)) return;
              _name_ = value;
              NotifyOfPropertyChange(() => Name);
          }
      }
  }

  /// <summary>
  /// Tax status dictionary; each 'taxStatus' element becomes a TaxStatus with a code and a name.
  /// </summary>
  [XmlRoot("response")]
  public class TaxStatusResponse : EmptyResponse
  {
      [XmlArray("taxStatusList")]
      [XmlArrayItem("taxStatus", typeof(TaxStatus))]
      public TaxStatus[] TaxStatusList;
  }

  public class TaxStatus : ModelBase
  {
      private string _code_;
      private string _name_;

      [XmlElement("code")]
      public string Code
      {
          get { return _code_; }
          set
          {
              if (string.Equals(_code_, value)) return;
              _code_ = value;
              NotifyOfPropertyChange(() => Code);
          }
      }

      [XmlElement("name")]
      public string Name
      {
          get { return _name_; }
          set
          {
              if (string.Equals(_name_, value)) return;
              _name_ = value;
              NotifyOfPropertyChange(() => Name);
          }
      }
  }

  /// <summary>
  /// KBK dictionary under 'taxKBKList'; its items carry a code and a description rather than a
  /// name.
  /// </summary>
  [XmlRoot("response")]
  public class TaxKbkResponse : EmptyResponse
  {
      [XmlArray("taxKBKList")]
      [XmlArrayItem("taxKBK", typeof(TaxKBK))]
      public TaxKBK[] TaxKBKList;
  }

  public class TaxKBK : ModelBase
  {
      private string _code_;
      private string _description_;

      [XmlElement("code")]
      public string Code
      {
          get { return _code_; }
          set
          {
              if (string.Equals(_code_, value)) return;
              _code_ = value;
              NotifyOfPropertyChange(() => Code);
          }
      }

      [XmlElement("description")]
      public string Description
      {
          get { return _description_; }
          set
          {
              if (string.Equals(_description_, value)) return;
              _description_ = value;
              NotifyOfPropertyChange(() => Description);
          }
      }
  }

  /// <summary>
  /// Tax fund dictionary read from 'taxFund' elements inside 'taxFundList'.
  /// </summary>
  [XmlRoot("response")]
  public class TaxFundResponse : EmptyResponse
  {
      [XmlArray("taxFundList")]
      [XmlArrayItem("taxFund", typeof(TaxFund))]
      public TaxFund[] TaxFundList;
  }

  public class TaxFund : ModelBase
  {
      private string _code_;
      private string _description_;

      [XmlElement("code")]
      public string Code
      {
          get { return _code_; }
          set
          {
              if (string.Equals(_code_, value)) return;
              _code_ = value;
              NotifyOfPropertyChange(() => Code);
          }
      }

      [XmlElement("description")]
      public string Description
      {
          get { return _description_; }
          set
          {
              if (string.Equals(_description_, value)) return;
              _description_ = value;
              NotifyOfPropertyChange(() => Description);
          }
      }
  }

  /// <summary>
  /// Tax type dictionary; the list element is 'taxTypesList' while each item is 'taxType'.
  /// </summary>
  [XmlRoot("response")]
  public class TaxTypeResponse : EmptyResponse
  {
      [XmlArray("taxTypesList")]
      [XmlArrayItem("taxType", typeof(TaxType))]
      public TaxType[] TaxTypesList;
  }

  public class TaxType : ModelBase
  {
      private string _code_;
      private string _description_;

      [XmlElement("code")]
      public string Code
      {
          get { return _code_; }
          set
          {
              if (string.Equals(_code_, value)) return;
              _code_ = value;
              NotifyOfPropertyChange(() => Code);
          }
      }

      [XmlElement("description")]
      public string Description
      {
          get { return _description_; }
          set
          {
              if (string.Equals(_description_, value)) return;
              _description_ = value;
              NotifyOfPropertyChange(() => Description);
          }
      }
  }

  /// <summary>
  /// Accepts either a single 'region' element or a 'regionsList' of them; whichever part the reply
  /// lacks stays null.
  /// </summary>
  [XmlRoot("response")]
  public class RegionsResponse : EmptyResponse
  {
      [XmlElement("region")]
      public Region Region;

      [XmlArray("regionsList")]
      [XmlArrayItem("region", typeof(Region))]
      public Jaltario.Common.Models.Region[] Regions;
  }

  /// <summary>
  /// Service payment elements under 'elementList', each deserialized as ServicesPaymentElement.
  /// </summary>
  [XmlRoot("response")]
  public class ServicesPaymentsResponse : EmptyResponse
  {
      [XmlArray("elementList")]
      [XmlArrayItem("element", typeof(ServicesPaymentElement))]
      public ServicesPaymentElement[] Elements;
  }

  /// <summary>
  /// Provider services reply: 'payment' items under 'payments'.
  /// </summary>
  [XmlRoot("response")]
  public class ProviderServicesResponse : EmptyResponse
  {
      [XmlArray("payments")]
      [XmlArrayItem("payment", typeof(Payment))]
      public Payment[] Payments;
  }

  /// <summary>
  /// Card currency reply carrying the card number and its currency side by side.
  /// </summary>
  [XmlRoot("response")]
  public class CardsCurrencyResponse : EmptyResponse
  {
      [XmlElement("cardNumber")]
      public string CardNumber;

      [XmlElement("currency")]
      public Currency Currency;
  }

  /// <summary>
  /// The issuer flag is read from the 'sbrfIsIssuer' element into a BoolHolder.
  /// </summary>
  [XmlRoot("response")]
  public class BankIssuerResponse : EmptyResponse
  {
      [XmlElement("sbrfIsIssuer")]
      public BoolHolder ZentaniaIsIssuer;
  }
}
