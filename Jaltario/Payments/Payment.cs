/*
 * Describes a payable service read from XML: billing text, service and provider records, a
 * category, two support flags, INN and an account number. Each setter ignores an assignment equal
 * to the current value, comparing strings ordinally and other objects with Equals, and otherwise
 * raises a change notification. Equality and hashing are keyed on Provider.Id only, so payments
 * from one provider collapse together in sets and dictionaries.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
  public class Payment : ModelBase
  {
    private string billingField;
    /// <summary>
    /// Service and Provider share the Provider type but come from separate service and provider
    /// elements; only the provider one drives equality.
    /// </summary>
    private Provider serviceField;
    private Provider providerField;
    private PaymentCategory categoryField;
    private bool autoPaymentSupportedField;
    private bool isBarSupportedField;
    private string innField;
    private string accountNumberField;
    
    [XmlElement("billing")]
    public string Billing
    {
      get => billingField;
      set
      {
        if (string.Equals(billingField, value, StringComparison.Ordinal))
          return;

        billingField = value;
        NotifyOfPropertyChange(nameof (Billing));
      }
    }
    
    [XmlElement("service")]
    public Provider Service
    {
      get => serviceField;
      set
      {
        if (Equals(serviceField, value))
          return;

        serviceField = value;
        NotifyOfPropertyChange(nameof (Service));
      }
    }
    
    /// <summary>
    /// Replacing Provider or its Id while this payment is a key in a HashSet or dictionary changes
    /// its hash and leaves it unreachable there.
    /// </summary>
    [XmlElement("provider")]
    public Provider Provider
    {
      get => providerField;
      set
      {
        if (Equals(providerField, value))
          return;

        providerField = value;
        NotifyOfPropertyChange(nameof (Provider));
      }
    }
    
    [XmlElement("category")]
    public PaymentCategory Category
    {
      get => categoryField;
      set
      {
        if (Equals(categoryField, value))
          return;

        categoryField = value;
        NotifyOfPropertyChange(nameof (Category));
      }
    }

    [XmlElement("autoPaymentSupported")]
    public bool AutoPaymentSupported
    {
      get => autoPaymentSupportedField;
      set
      {
        if (autoPaymentSupportedField == value)
          return;

        autoPaymentSupportedField = value;
        NotifyOfPropertyChange(nameof (AutoPaymentSupported));
      }
    }

    [XmlElement("isBarSupported")]
    public bool IsBarSupported
    {
      get => isBarSupportedField;
      set
      {
        if (isBarSupportedField == value)
          return;

        isBarSupportedField = value;
        NotifyOfPropertyChange(nameof (IsBarSupported));
      }
    }
    
    [XmlElement("INN")]
    public string Inn
    {
      get => innField;
      set
      {
        if (string.Equals(innField, value, StringComparison.Ordinal))
          return;

        innField = value;
        NotifyOfPropertyChange(nameof (Inn));
      }
    }
    
    [XmlElement("accountNumber")]
    public string AccountNumber
    {
      get => accountNumberField;
      set
      {
        if (string.Equals(accountNumberField, value, StringComparison.Ordinal))
          return;

        accountNumberField = value;
        NotifyOfPropertyChange(nameof (AccountNumber));
      }
    }

    /// <summary>
    /// Two payments are equal when their providers share an Id; Service, Category and Billing are
    /// ignored. A missing Provider counts as a null Id.
    /// </summary>
    public override bool Equals(object obj)
    {
      // Because null == null is true, any two payments whose providers are missing or have no Id
      // are equal; string == compares ordinally.
      return obj is Payment && Provider?.Id == (obj as Payment).Provider?.Id;
    }

    /// <summary>
    /// Must stay consistent with Equals: hashes only Provider.Id, and returns 0 when Provider or its
    /// Id is null.
    /// </summary>
    public override int GetHashCode()
    {
      // Payments whose providers both have Id 42 hash the same whatever their Billing, so a set
      // keeps only the first of them.
      return Provider?.Id?.GetHashCode() ?? 0;
    }
  }
}
