/*
 * Holds three XML-mapped Field values: bank, receiverBIC and receiverCorAccount. Each has a setter
 * that stores the new value and raises a ModelBase change notification only when Equals finds it
 * different from the current one.
 */
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
  public class BankInfo : ModelBase
  {
    private Field bankField;
    private Field receiverBicField;
    private Field receiverCorAccount;
    
    [System.Xml.Serialization.XmlElement("bank")]
    public Field Bank
    {
      get => bankField;
      set
      {
        // Assigning an equal Field, or null over null, returns early with no notification, so
        // bindings see only real changes.
        if (Equals(bankField, value))
          return;

        bankField = value;
        NotifyOfPropertyChange(nameof (Bank));
      }
    }
    
    [System.Xml.Serialization.XmlElement("receiverBIC")]
    public Field ReceiverBic
    {
      get => receiverBicField;
      set
      {
        if (Equals(receiverBicField, value))
          return;

        receiverBicField = value;
        NotifyOfPropertyChange(nameof (ReceiverBic));
      }
    }
    
    [System.Xml.Serialization.XmlElement("receiverCorAccount")]
    public Field ReceiverCorAccount
    {
      get => receiverCorAccount;
      set
      {
        if (Equals(receiverCorAccount, value))
          return;

        receiverCorAccount = value;
        NotifyOfPropertyChange(nameof (ReceiverCorAccount));
      }
    }
  }
}
