/*
 * Represents one entry of a payment history list, filled by XmlSerializer from the id, state,
 * date, amount and similar elements. It is exposed to bindings through ModelBase change
 * notifications, and each serialized property's setter skips all work when the new value equals
 * the old one. StateString, TimeString, DescriptionString and Recipient are read-only display
 * texts built lazily from other properties and cached in the underscore fields; only the State
 * setter clears its cache. Equals and GetHashCode rest on Id alone, so two deserialized copies of
 * one operation compare equal.
 */
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using System;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
  public class HistoryOperation : ModelBase, IHistoryListItem, IScannableModel
  {
    private string idField;
    private string ufsIdField;
    private EnumHolder<PaymentState> stateField;
    private PaymentFormHolder formField;
    private DateTimeHolder dateField;
    private string fromField;
    private string toField;
    private string descriptionField;
    private Money operationAmountField;
    private bool isMobilePaymentField;
    private BoolHolder copyableField;
    private bool templatableField;
    private EnumHolder<RepeatPaymentType> typeField;
    private SbApiImage imageIdField;
    /// <summary>
    /// Caches for the derived display texts; null means not computed yet, and a null result is
    /// computed again on every read.
    /// </summary>
    private string _stateString;
    private string _timeString;
    private string _descriptionString;
    private string _recipient;
    private ILazyImage lazyImageField;
    
    [XmlElement("id")]
    public string Id
    {
      get => idField;
      set
      {
        // The comparison is ordinal, so ids that differ only in letter case count as different and
        // raise a notification.
        if (string.Equals(idField, value, StringComparison.Ordinal))
          return;
        
        idField = value;
        NotifyOfPropertyChange(nameof (Id));
      }
    }
    
    [XmlElement("ufsId")]
    public string UfsId
    {
      get => ufsIdField;
      set
      {
        if (string.Equals(ufsIdField, value, StringComparison.Ordinal))
          return;
        
        ufsIdField = value;
        NotifyOfPropertyChange(nameof (UfsId));
      }
    }
    
    [XmlElement("state")]
    public EnumHolder<PaymentState> State
    {
      get => stateField;
      set
      {
        // Raises notifications for derived properties too.
        if (Equals(stateField, value))
          return;
        
        stateField = value;
        // Clearing the cache before notifying means a listener that rereads StateString gets the
        // text for the new state, not the old one.
        _stateString = null;
        NotifyOfPropertyChange(nameof (StateString));
        NotifyOfPropertyChange(nameof (IsWarningState));
        NotifyOfPropertyChange(nameof (State));
      }
    }
    
    [XmlElement("form")]
    public PaymentFormHolder Form
    {
      get => formField;
      set
      {
        if (Equals(formField, value))
          return;
        
        formField = value;
        NotifyOfPropertyChange(nameof (Form));
      }
    }
    
    [XmlElement("date")]
    public DateTimeHolder Date
    {
      get => dateField;
      set
      {
        if (Equals(dateField, value))
          return;
        
        dateField = value;
        NotifyOfPropertyChange(nameof (TimeString));
        NotifyOfPropertyChange(nameof (Date));
      }
    }
    
    [XmlElement("from")]
    public string From
    {
      get => fromField;
      set
      {
        if (string.Equals(fromField, value, StringComparison.Ordinal))
          return;
        
        fromField = value;
        NotifyOfPropertyChange(nameof (From));
      }
    }
    
    [XmlElement("to")]
    public string To
    {
      get => toField;
      set
      {
        if (string.Equals(toField, value, StringComparison.Ordinal))
          return;
        
        toField = value;
        NotifyOfPropertyChange(nameof (To));
      }
    }
    
    [XmlElement("description")]
    public string Description
    {
      get => descriptionField;
      set
      {
        if (string.Equals(descriptionField, value, StringComparison.Ordinal))
          return;
        
        descriptionField = value;
        NotifyOfPropertyChange(nameof (DescriptionString));
        NotifyOfPropertyChange(nameof (Description));
      }
    }
    
    [XmlElement("operationAmount")]
    public Money OperationAmount
    {
      get => operationAmountField;
      set
      {
        if (Equals(operationAmountField, value))
          return;
        
        operationAmountField = value;
        NotifyOfPropertyChange(nameof (OperationAmount));
      }
    }

    [XmlElement("isMobilePayment")]
    public bool IsMobilePayment
    {
      get => isMobilePaymentField;
      set
      {
        if (isMobilePaymentField == value)
          return;
        
        isMobilePaymentField = value;
        NotifyOfPropertyChange(nameof (IsMobilePayment));
      }
    }
    
    [XmlElement("copyable")]
    public BoolHolder Copyable
    {
      get => copyableField;
      set
      {
        if (Equals(copyableField, value))
          return;
        
        copyableField = value;
        NotifyOfPropertyChange(nameof (Copyable));
      }
    }
    
    [XmlElement("templatable")]
    public bool Templatable
    {
      get => templatableField;
      set
      {
        if (templatableField == value)
          return;
        
        templatableField = value;
        NotifyOfPropertyChange(nameof (Templatable));
      }
    }
    
    [XmlElement("type")]
    public EnumHolder<RepeatPaymentType> Type
    {
      get => typeField;
      set
      {
        if (Equals(typeField, value))
          return;
        
        typeField = value;
        NotifyOfPropertyChange(nameof (Type));
      }
    }
    
    [XmlElement("imageId")]
    public SbApiImage ImageId
    {
      get => imageIdField;
      set
      {
        if (Equals(imageIdField, value))
          return;
        
        imageIdField = value;
        NotifyOfPropertyChange(nameof (ImageId));
      }
    }
    
    /// <summary>
    /// Throws when State is null; the text is computed on the first read after State is set.
    /// </summary>
    public string StateString => _stateString ?? (_stateString = State.Value.DocumentStatus());

    /// <summary>
    /// Casts the state to its numeric value: 99 gives true, and 100 or more gives false. Reading
    /// this while State is null throws.
    /// </summary>
    public bool IsWarningState => (int)State.Value < 100;

    /// <summary>
    /// Formats with the 24-hour HH:mm pattern, so five past two in the afternoon gives 14:05. A
    /// null Date gives null, which is not cached.
    /// </summary>
    public string TimeString =>
      _timeString ?? (_timeString = (Date == null ? null : Date.Value.ToString("HH:mm")));

    /// <summary>
    /// Passes Description through the TrimMiddle extension and then trims outer whitespace; the ?.
    /// keeps a null from TrimMiddle as null.
    /// </summary>
    public string DescriptionString =>
      _descriptionString ?? (_descriptionString = (Description == null ? null : Description.TrimMiddle()?.Trim()));

    /// <summary>
    /// Built once by the GetFormatedRecipient extension on the first read; no setter in this class
    /// clears _recipient.
    /// </summary>
    public string Recipient => _recipient ?? (_recipient = this.GetFormatedRecipient());
    
    /// <summary>
    /// XmlIgnore keeps this image out of serialization, so it is only ever set from code and never
    /// read from the XML.
    /// </summary>
    [XmlIgnore]
    public ILazyImage LazyImage
    {
      get => lazyImageField;
      set
      {
        if (Equals(lazyImageField, value))
          return;
        
        lazyImageField = value;
        NotifyOfPropertyChange(nameof (LazyImage));
      }
    }

    public string GetScannableValue()
    {
      return string.Empty;
    }

    public override bool Equals(object obj)
    {
      var operation = obj as HistoryOperation;

      // An operation with no Id equals nothing, not even itself, so such entries never match in
      // searches like List.Contains or IndexOf.
      if (string.IsNullOrEmpty(Id))
        return false;

      // Covers both an argument that is not a HistoryOperation, where the as cast yields null, and
      // another operation that lacks an Id.
      if (string.IsNullOrEmpty(operation?.Id))
        return false;

      // String.Equals on two strings compares ordinally, so case must match exactly.
      return Id.Equals(operation.Id);
    }

    public override int GetHashCode()
    {
      // Equal operations share a non-empty Id and therefore a hash. Without an Id this falls back
      // to the base hash, which Equals never needs to match.
      return Id?.GetHashCode() ?? base.GetHashCode();
    }
  }
}
